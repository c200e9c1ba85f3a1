/*
 * On start, requests a web page as a connectivity probe and, if that succeeds, waits until the
 * shared icon list has entries. It then fills the icon slots with distinct random entries and
 * records their ids in dp_. After that it posts dp_ as JSON to the impression endpoint. The post
 * runs only after the loop, so every id shown is in the request.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class IconGameController : MonoBehaviour
{

    public GameObject[] icons;
    /// <summary>
    /// Shared between Start, which adds the ids of the icons shown, and ActionImpresstion, which
    /// serializes it as the request body.
    /// </summary>
    ZALDATO.DataParse dp_ = new ZALDATO.DataParse();
    /// <summary>
    /// Sends the impression with package name and device id as headers; success and failure are
    /// both only logged.
    /// </summary>
    IEnumerator ActionImpresstion()
    {
        Dictionary<string, string> dicHeader = new Dictionary<string, string>();
        dicHeader.Add("pn", ZALDATO.ZALDATOData.GamePackage);
        dicHeader.Add("d", ZALDATO.ZALDATOData.deviceID);
        dicHeader.Add("Content-Type", "application/json");
        byte[] pData = System.Text.Encoding.ASCII.GetBytes(JsonUtility.ToJson(dp_).ToCharArray());

        // Supplying a body makes this a POST to the base URL followed by the game id and
        // "/ads/impression".
        WWW www = new WWW(ZALDATO.ZALDATOData.zaldatoPostAction + ZALDATO.ZALDATOData.gameID + "/ads/impression", pData, dicHeader);

        // Suspends the coroutine until the request completes, so error and text are read only
        // afterwards.
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("Fail: " + www.error);
        }
        else
        {

            Debug.LogError("Success: " + www.text);
        }
    }


    /// <summary>
    /// Declared as IEnumerator so Unity runs Start as a coroutine and it can yield on requests and
    /// conditions.
    /// </summary>
    public IEnumerator Start()
    {
        // Only the error is checked; the page content is never used.
        WWW www = new WWW("https://www.google.com");
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Cannot connect to Server, pls try again");
        }
        else
        {

            // Waits until the icon list has been loaded.
            yield return new WaitUntil(() => ZALDATO.ZALDATOData.lstIcon.Count > 0);

            //Init Adids
            dp_.adIds = dp_.adIds != null ? dp_.adIds : new List<int>();

            //Random for unique and min ad loaded
            System.Random rnd = new System.Random();
            // Shuffled distinct indexes, at most icons.Length of them. With 3 icons and 5 entries,
            // three unique entries are picked; with fewer entries than icons, only that many icons
            // are filled.
            List<int> randomNumbers = Enumerable.Range(0, ZALDATO.ZALDATOData.lstIcon.Count).OrderBy(x => rnd.Next()).Take(icons.Length).ToList();

            // Bounded by the picked count, so with fewer entries than slots the extra icons are
            // not activated here.
            for (int i = 0; i < randomNumbers.Count; i++)
            {
                icons[i].SetActive(true);
                icons[i].GetComponent<ZALDATO.GameItem>().id = ZALDATO.ZALDATOData.lstIcon[randomNumbers[i]].id;
                icons[i].GetComponent<ZALDATO.GameItem>().imageUrl = ZALDATO.ZALDATOData.lstIcon[randomNumbers[i]].imageUrl;
                icons[i].GetComponent<ZALDATO.GameItem>().uri = ZALDATO.ZALDATOData.lstIcon[randomNumbers[i]].uri;

                // Ids are added in slot order, matching randomNumbers.
                dp_.adIds.Add(icons[i].GetComponent<ZALDATO.GameItem>().id);
            }

            StartCoroutine(ActionImpresstion());
        }
    }

}
