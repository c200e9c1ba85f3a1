/*
 * When enabled, clamps the banner's RectTransform size to a width of 350–1200 and a height of
 * 50–628. It then places the banner at the top or bottom edge of the screen, depending on
 * ZALDATOData.isShowBannerBottom.
 */
using UnityEngine;

namespace ZALDATO
{
    public class ResizeBanner : MonoBehaviour
    {

        // Use this for initialization
        void OnEnable()
        {
            // Casting to int drops the fractional part of the rect size.
            int width = (int)GetComponent<RectTransform>().rect.width;
            int height = (int)GetComponent<RectTransform>().rect.height;

            //set really size banner
            int tmpWith = 0;
            int tmpHeight = 0;

            // Examples: width 900 stays 900, 1500 becomes 1200, 200 becomes 350.
            if (width > 350 && width < 1200)
            {
                tmpWith = width;
            }
            else if (width >= 1200)
                tmpWith = 1200;
            else if (width <= 350)
                tmpWith = 350;

            // Examples: height 300 stays 300, 700 becomes 628, 30 becomes 50; 625–627 pass the
            // first test and are kept.
            if (height < 628 && height > 50)
            {
                tmpHeight = height;
            }
            else if (height >= 625)
                tmpHeight = 628;
            else if (height <= 50)
                tmpHeight = 50;
            GetComponent<RectTransform>().sizeDelta = new Vector2(tmpWith, tmpHeight);
            // Centers the banner against the top or bottom screen edge using the clamped height.
            if (!ZALDATOData.isShowBannerBottom)
            {
                // With Screen.height 1920 and tmpHeight 100, y becomes 1870; integer division
                // makes an odd height like 101 use 50.
                GetComponent<RectTransform>().position = new Vector3(GetComponent<RectTransform>().position.x, Screen.height - (tmpHeight / 2), GetComponent<RectTransform>().position.z);
            }
            else
                GetComponent<RectTransform>().position = new Vector3(GetComponent<RectTransform>().position.x, (tmpHeight / 2), GetComponent<RectTransform>().position.z);
        }
    }
}
