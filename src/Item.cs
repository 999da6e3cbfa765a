/*
 * Plain serializable data for priced parts: Item and ColorItem share name, ownership, price type,
 * price and part name, while ColorItem also holds two colors, three level-bonus fields and a scale
 * value.
 */
using UnityEngine;

[System.Serializable]
public class Item
{
    public string name;
    public bool IsOwned		= false;

    public TypeOfPrice priceType;
    public int price;

    public string partName;
    public string explanation;
}

[System.Serializable]
public class ColorItem
{
    public string name;
    public bool IsOwned		= false;

    public TypeOfPrice priceType;
    public int price;
    public int oneClickMaxLvDiamond;

    public string partName;
    public Color color;
    public Color colorEmi;
    public int addSpdLV = 0;
    public int addAccLV = 0;
	public int addHdlLV = 0;
	public float magicSpeedScale;
}
