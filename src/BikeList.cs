using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding every bike of the store, standard bikes and colour variants alike.
/// </summary>
public class BikeList : ScriptableObject
{
    public List<Bike> bikes = new List<Bike>();
}
