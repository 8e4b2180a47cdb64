/*
 * Keeps a running count and writes it into the Text on the same object after each change;
 * SavedCoins shows the Saving script's total from the Canvas-tagged object instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coins : MonoBehaviour {

    public int Count;

    public void ClearCoins()
    {
        Count = 0;
        gameObject.GetComponent<Text>().text = Count.ToString();
    }

    public void AddCoins(int Add)
    {
        Count += Add;
        gameObject.GetComponent<Text>().text = Count.ToString();
    }

    public void SavedCoins()
    {
        // Shows the saved total instead of the run's count.
        gameObject.GetComponent<Text>().text = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Saving>().Coins.ToString();
    }
}
