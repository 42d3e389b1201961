/*
 * A serializable pair holding a store item's id and its price.
 */
using UnityEngine;


[System.Serializable]
public class StoreData {

    public int id_item, price_item;

}
