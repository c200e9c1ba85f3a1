/*
 * Builds the three popup prefabs in code. Each root comes from Engine.Prefab and gets its popup
 * script, whose fields are filled through Ui.Set by field name. Info and Gift put their widgets
 * under a Panel with a UIController and a Canvas. Loading puts its text directly on a root that
 * carries its own Canvas.
 */
using UnityEngine;

// The popup prefabs: a root with the popup's script and an inactive panel (UIController) that Show opens.
public static class Popups
{
	static UIController Panel(GameObject root)
	{
		var p = Ui.Add<UIController>("Panel", root.transform, false);
		p.gameObject.AddComponent<Canvas>();
		return p;
	}

	public static InfoPopup Info()
	{
		var root = Engine.Prefab("InfoPopup");
		var popup = root.AddComponent<InfoPopup>();
		// InfoPopup's panel is assigned directly, while GiftPopup's goes through Ui.Set.
		var panel = popup.panel = Panel(root);
		Ui.Set(popup, "titleText", Ui.Text("Title", panel.transform));
		Ui.Set(popup, "descriptionText", Ui.Text("Description", panel.transform));
		Ui.Set(popup, "customButton", Ui.MyButton("CustomButton", panel.transform));
		// Close only hides the panel.
		Ui.Set(popup, "closeButton", Ui.Button("CloseButton", panel.transform, panel.Hide));
		return popup;
	}

	public static GiftPopup Gift()
	{
		var root = Engine.Prefab("GiftPopup");
		var popup = root.AddComponent<GiftPopup>();
		var panel = Panel(root);
		Ui.Set(popup, "panel", panel);
		Ui.Set(popup, "titleText", Ui.Text("Title", panel.transform));
		Ui.Set(popup, "descriptionText", Ui.Text("Description", panel.transform));
		Ui.Set(popup, "giftContainer", Ui.Node("Gifts", panel.transform).transform);
		Ui.Set(popup, "giftItemPrefab", Ui.Item<GameItem>(Engine.Prefab("GiftItem")));
		// The Get button receives the gift through Ui.Button's listener and hides the panel
		// through the extra persistent listener, so one tap does both.
		var get = Ui.Button("GetButton", panel.transform, popup.ReceiveGift);
		get.onClick.AddPersistentListener(panel.Hide);
		return popup;
	}

	public static LoadingPopup Loading()
	{
		var root = Engine.Prefab("LoadingPopup");
		root.AddComponent<Canvas>();
		var popup = root.AddComponent<LoadingPopup>();
		Ui.Set(popup, "progressText", Ui.Text("Progress", root.transform));
		return popup;
	}
}
