/*
 * Editor-created asset describing one monkey item; SaveManager.InitMonkeyItems seeds each saved
 * item's price and growth from basePrice and baseXPrice.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DefaultMonkeyItem", menuName = "MonkeyItem")]
public class MonkeyItemSO : ScriptableObject
{
    public int itemID;
    public int monkeyOrderToCreate;
    public string itemName;
    public double basePrice;
    public double baseXPrice;
    public double baseYPrice;
    public double maxPrice;
    public int diamondPrice;
    public int indexOfRoomToCreate;
}
