/*
 * Loads rows of cubic coefficients from an encrypted XML resource into a list of iPolyExp. The
 * text asset is decrypted with PushEncryptor and read by a forward-only XmlReader, where each
 * Table1 start tag begins a row and its end tag adds that row. Loading happens once per instance,
 * and later calls return at once while the list holds rows.
 */
namespace StaticData
{
	using GameDefine;
	using dorrovik;
	using UnityEngine;
	using System.Collections.Generic; 
	using System.Xml;
	using System.Text;
	using System;
	using System.IO;
	
	public class PolyExpTable
	{
		private List<iPolyExp>	m_arrInfo		= new List<iPolyExp>();

		public List<iPolyExp> GetInfo
		{
			get { return m_arrInfo; }
		}

		public void LoadSchemaData(string strPath)
		{
			// Once rows exist, a later call with a different path loads nothing.
			if(m_arrInfo.Count>0)
				return;

			// If the resource is missing, the list stays empty and a later call can try again.
			TextAsset text = Resources.Load<TextAsset>(strPath);
			
			if(text != null){
				
				iPolyExp obj = new iPolyExp();
				
				bool isItem		= false;

				// 두개 이상일경우 보험용으로 개더리

				string decryptText = PushEncryptor.Decrypt(text.text);
				MemoryStream stream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(decryptText));
				XmlReader reader = XmlReader.Create( stream );
				
				while( reader.Read() ) {
					
					if( reader.Name == "Table1") {
						
						if( reader.NodeType == XmlNodeType.Element ){
							// Field elements count only between a Table1 start tag and its end
							// tag; elements elsewhere are ignored.
							isItem = true;
							
							obj = new iPolyExp();
							
						}else if( reader.NodeType == XmlNodeType.EndElement ){
							isItem = false;
							
							m_arrInfo.Add(obj);
						}
					}
					
					if(isItem){
						
						if( reader.NodeType == XmlNodeType.Element ) {	
							switch(reader.Name) {
								
							case "ID": 
								// Read moves onto the element's text node, whose Value holds the
								// number; InvariantCulture keeps '.' as the decimal point whatever
								// the device locale.
								if(reader.Read()!=false) obj.ID					= Convert.ToInt32(reader.Value);
								break;
							case "x3" : 
								if(reader.Read()!=false) obj.x3					= Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
								break;
							case "x2" : 
								if(reader.Read()!=false) obj.x2					= Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
								break;
							case "x1" : 
								if(reader.Read()!=false) obj.x1					= Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
								break;
							case "d" : 
								if(reader.Read()!=false) obj.d					= Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
								break;
							case "Correction" : 
								if(reader.Read()!=false) obj.Correction			= Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
								break;
							}
						}
					}
				}
			}
		}
	};
}
