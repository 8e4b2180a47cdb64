/*
 * Shows a frame-rate estimate, saved death count and saved coin count, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    public Text tx, De, LSc;
    private void Update()
    {
        GameObject Canvas = GameObject.Find("Canvas");
        // The reciprocal of the last frame's duration, e.g. 0.02 s gives 50.
        tx.text = (1f / Time.deltaTime).ToString();
        De.text = Canvas.GetComponent<Saving>().Deaths.ToString();
        LSc.text = Canvas.GetComponent<Saving>().Coins.ToString();
    }
}
