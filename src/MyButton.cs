/*
 * A Button subclass that adds references to its text, background and left images.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyButton : Button {
    public Text mainText;
    public Image backgroundImage;
    public Image leftImage;
}
