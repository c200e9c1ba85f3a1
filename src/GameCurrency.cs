/*
 * Serializable value pairing a currency type with an integer amount of that currency.
 */
using System;

[Serializable]
public struct GameCurrency {
	public GameCurrencyType type;
	public int value;

	public GameCurrency (GameCurrencyType aType, int aValue) {
		type = aType;
		value = aValue;
	}
}
