/*
 * Records a stage in data.xml, resolved against the working directory. It appends a Stage{n}
 * element under a Stage root and creates that root when the file is absent.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class Stage : MonoBehaviour {


	void Awake () {
		
	}

    public void AddStage(GameObject stage)
    {
        string filepath = "data.xml";
        // Sibling index starts at zero, so the first child becomes Stage1; calling again for the
        // same stage appends a second Stage1.
        int id = stage.transform.GetSiblingIndex();

        XmlDocument xmlDocument = new XmlDocument();
        XmlNode rootNode = null;

        if (!File.Exists(filepath))
        {
            rootNode = xmlDocument.CreateElement("Stage");
            xmlDocument.AppendChild(rootNode);
            XmlElement stages = xmlDocument.CreateElement("Stage" + (id + 1));
            rootNode.AppendChild(stages);
        }
        else
        {
            xmlDocument.Load(filepath);
            rootNode = xmlDocument.DocumentElement;
            XmlElement stages = xmlDocument.CreateElement("Stage" + (id + 1));
            rootNode.AppendChild(stages);
        }
        xmlDocument.Save(filepath);
    }
    
}
