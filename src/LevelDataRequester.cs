/*
 * Keeps one hidden requester object that survives scene loads, so the level fetch coroutine has a
 * host. RequestLevelUpdate creates that object if it is missing and starts the web service
 * request. The JSON reply is then merged into LevelSelectCon.levelData: entries whose platform is
 * not iphone update the matching local level's version, availability, URL and CRC.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.PolyLib;

public class LevelDataRequester : MonoBehaviour {

		
		
		/// <summary>
		/// Set only by CreateLevelRequester; RequestLevelData assumes it is already non-null.
		/// </summary>
		public static LevelDataRequester singleton=null;
	public static void CreateLevelRequester(){
		if (singleton==null){
			GameObject obj=new GameObject();
			obj.name="persistent LevelDataRequester";
			GameObject.DontDestroyOnLoad(obj);
			singleton=obj.AddComponent<LevelDataRequester>();
		}
	}
	public static void RequestLevelUpdate(){
		CreateLevelRequester();
		RequestLevelData();
	}
	static void RequestLevelData(){
		singleton.StartCoroutine(WebServiceController.GetGameLevels(singleton.LevelRequestCallback));
	}
	public void LevelRequestCallback(string data){
		// Local level data is initialised before any server entry is merged into it.
		LevelSelectCon.InitLevelData();
		List<object> parsedData =  (List<object>) Utility.Json.Deserialize(data);
		for( int i=0; i < parsedData.Count; ++i )
					{
                        Dictionary<string, object> interactionMap = (Dictionary<string, object>) parsedData[i];
						
						object platform= string.Empty;
						interactionMap.TryGetValue("Platform",out platform);
                        string plat=platform as string;
						if (plat.ToLower()=="iphone"){
							continue;
						}
						
						object glevelStr= string.Empty;
						interactionMap.TryGetValue("GameLevelStrId",out glevelStr);
						
						object availableO= string.Empty;
						interactionMap.TryGetValue("Available",out availableO);
						// The cast needs Available to be a JSON boolean.
						bool avail=(bool)availableO;
						object versionO= string.Empty;
						string tmpStr=versionO.ToString();
						interactionMap.TryGetValue("Version",out versionO);
						int vers=-1;
						int.TryParse(tmpStr, out vers);
						// Version is unboxed as a long, so the server value must be an integer.
						vers=(int)(long)versionO;
                        object urlObj = string.Empty;
						interactionMap.TryGetValue("Url",out urlObj);

						object crcO= string.Empty;
                        interactionMap.TryGetValue("CRC",out crcO);
						
						string levelID=(string)glevelStr;
						long crc=-1;
						string tcrc=crcO.ToString();
						// If CRC text does not parse, TryParse leaves 0; for example, "305419896"
						// becomes 305419896 before the uint cast.
						long.TryParse(tcrc, out crc);
						for (int ll=0;ll<LevelSelectCon.levelData.Count;ll++){
							if (LevelSelectCon.levelData[ll].levelID==levelID){
								// A server version that differs, for example local 3 and server 4,
								// stores 4 and flags the level as updated.
								if (LevelSelectCon.levelData[ll].Version()!=vers){
									LevelSelectCon.levelData[ll].SetVersion(vers);
									LevelSelectCon.levelData[ll].SetUpdated(true);
								}
								// Only a change to available marks a level new; a false from the
								// server never makes a level unavailable here.
								if (avail && LevelSelectCon.levelData[ll].Available()!=avail){
									LevelSelectCon.levelData[ll].SetNew(true);
									LevelSelectCon.levelData[ll].SetAvailable(true);
								}
								LevelSelectCon.levelData[ll].SetURL((string)urlObj);
								LevelSelectCon.levelData[ll].SetCRC((uint)crc);
								break;
							}
						}
					}
					// PolyPrefs is flushed once, after all entries are merged.
					PolyPrefs.Flush();
					
	}
}
