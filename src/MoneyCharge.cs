/*
 * Charge adds 100000 of the chosen currency type through PlayerPrefsManager.
 */
using UnityEngine;

public class MoneyCharge : MonoBehaviour {

    public GameCurrencyType type;

    public void Charge() {
        PlayerPrefsManager.AddMoney(new GameCurrency(type, 100000), 1);
    }
}
