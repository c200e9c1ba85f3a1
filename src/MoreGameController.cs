/*
 * Fills each icon's GameItem with an entry from ZALDATOData.lstIcon, activates the icon and
 * collects its id, then posts all ids once as JSON to the impression endpoint. The ids accumulate
 * in dp_, which JsonUtility serializes and which is sent with package, device and content-type
 * headers. The outcome is only logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZALDATO;
using UnityEngine;
using UnityEngine.Networking;

public class MoreGameController : MonoBehaviour
{
    public GameObject[] icons;

    private DataParse dp_ = new DataParse();
    
    private IEnumerator ActionImpresstion()
    {
        Dictionary<string, string> dicHeader = new Dictionary<string, string>();
        dicHeader.Add("pn",ZALDATOData.GamePackage);
        dicHeader.Add("d",ZALDATOData.deviceID);
        dicHeader.Add("Content-Type", "application/json");
        
        byte[] pData = Encoding.ASCII.GetBytes(JsonUtility.ToJson(dp_).ToCharArray());
        
        WWW www = new WWW(ZALDATOData.zaldatoPostAction + "impression", pData, dicHeader);
        yield return (www);
 
        if (www.error != null)
        {
            Debug.LogError("Fail: " + www.error);
        }
        else
        {
            Debug.LogError("Success: " + www.text);
        }
    }
    
    public void Start()
    {
         // Creates the id list only when DataParse leaves it null.
         dp_.adIds = dp_.adIds ?? new List<int>();
        // Icons beyond the list length wrap around: with 3 list entries, icons 3 to 5 take indices
        // 0 to 2 and icons 6 to 8 take indices 0 to 2 again, and so on. An empty list cannot be
        // indexed.
        for (int i = 0; i < icons.Length; i++)
        {
            // The first two branches give the same result as i % Count for i below twice the
            // count: with a count of 3, i = 4 gives 1 either way.
            if(i <= ZALDATOData.lstIcon.Count -1)
            {
                icons[i].GetComponent<ZALDATO.GameItem>().indexIcon = i;
            }
            else if(i - ZALDATOData.lstIcon.Count <= ZALDATOData.lstIcon.Count -1)
            {
                icons[i].GetComponent<ZALDATO.GameItem>().indexIcon =i - ZALDATOData.lstIcon.Count;
            }
            else
            {
                icons[i].GetComponent<ZALDATO.GameItem>().indexIcon= i % ZALDATOData.lstIcon.Count ;
            }
            icons[i].SetActive(true);
            // id, imageUrl and uri are copied from the list entry at the computed indexIcon.
            icons[i].GetComponent<ZALDATO.GameItem>().id = ZALDATOData.lstIcon[icons[i].GetComponent<ZALDATO.GameItem>().indexIcon].id;
            icons[i].GetComponent<ZALDATO.GameItem>().imageUrl = ZALDATOData.lstIcon[icons[i].GetComponent<ZALDATO.GameItem>().indexIcon].imageUrl;
            icons[i].GetComponent<ZALDATO.GameItem>().uri = ZALDATOData.lstIcon[icons[i].GetComponent<ZALDATO.GameItem>().indexIcon].uri;
                
            // Each icon adds its own id, so an entry shown on several icons appears once per icon.
            dp_.adIds.Add(icons[i].GetComponent<ZALDATO.GameItem>().id);
        }
        
        StartCoroutine(ActionImpresstion());
    }
}
