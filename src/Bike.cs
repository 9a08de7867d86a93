using UnityEngine;

/// <summary>
/// One bike of the store. A standard bike has its own name as standardVersion; a colour variant
/// names the standard bike it is a colour of.
/// </summary>
[System.Serializable]
public class Bike
{
    public string name;
    public string standardVersion;
    public int price;
    public int soundID;
    public Color color1;
    public Color color2;
    public RuntimeAnimatorController imageAnimator;
}
