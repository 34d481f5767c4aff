/*
 * Looks up display strings in the Language XML resource by key and by StaticData.LanguageCode. The
 * file is parsed once, on first use, and every Tag element is cached; each lookup scans all of
 * them. If the file fails to parse, the error is logged and the document stays empty, so every key
 * comes back unchanged.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public static class Translator
{
	private static XmlDocument _XDoc = new XmlDocument();
	private static XmlNodeList _NodeList = null;
	
	private static bool Initialized = false;
	
    public static void Initialize()
    {
		if( !Initialized )
		{
			//Use resources to load Language file
			TextAsset xmlFile = (TextAsset)Resources.Load("Language", typeof(TextAsset));
			
	        _XDoc = loadXml(xmlFile);
			_NodeList = _XDoc.GetElementsByTagName("Tag");
	        Initialized = true;
		
		}
    }

    private static XmlDocument loadXml(TextAsset xmlFile)
    {
        MemoryStream stream = new MemoryStream(xmlFile.bytes);
        XmlReader reader = XmlReader.Create(stream);
        XmlDocument xdoc = new XmlDocument();

        try
        {
            xdoc.Load(reader);
        }
        catch
        {
            Debug.LogError("Error loading xml file");
        }
        return xdoc;
    }

    /// <summary>
    /// Returns the key when no Tag matches. Returns an empty string when a Tag matches but has no
    /// child for the language. Otherwise returns that child's text with literal \n pairs turned
    /// into line breaks. When several Tags match, the last one wins.
    /// </summary>
    public static string GetTranslation(string pTagValue)
    {
		if( !Initialized )
		{
			Initialize();
		}
       
		string ret = pTagValue;
		
		string languageCode = StaticData.LanguageCode;
		
		//Go through the node list and get the node that matches tag value
		foreach( XmlNode node in _NodeList )
		{
			
			if( node.Attributes["value"].Value.Equals(pTagValue) )
			{
				//get all the language nodes inside the current tag
				ret = string.Empty;
				foreach( XmlNode translationNode in node.ChildNodes )
				{
					if( translationNode.Attributes["value"].Value.Equals(languageCode) )
					{
						ret = translationNode.InnerText.Replace(@"\n", "\n");
					}
				}
			}
		}
		
        return ret;
    }
}
