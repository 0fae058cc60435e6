using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On GameController: slots of (id, count) in a quick items panel of a fixed size, and the inventory
/// behind it. Counts live in ProtectedPrefs under the keys of the item table.
/// </summary>
public class Inventory : MonoBehaviour
{
    public class Slot
    {
        public int id;
        public int count;
        public override string ToString() => id + " x" + count;
    }

    static readonly Dictionary<int, string> itemKeys = new Dictionary<int, string>
    {
        { 72, "AnimalMeat" },
        { 74, "AnimalSkin" },
        { 109, "OldKey" }
    };

    public int panelSize = 6;
    public List<Slot> itemsPanel = new List<Slot>();
    public List<Slot> inventory = new List<Slot>();

    void Awake()
    {
        foreach (KeyValuePair<int, string> item in itemKeys)
        {
            int count = ProtectedPrefs.GetInt(item.Value);
            if (count > 0 && !AddNewToItemsPanel(item.Key, count))
            {
                AddNewItemInInventory(item.Key, count);
            }
        }
    }

    /// <summary>
    /// False when the panel is full.
    /// </summary>
    public bool AddNewToItemsPanel(int id, int count)
    {
        if (itemsPanel.Count >= panelSize)
        {
            return false;
        }
        itemsPanel.Add(new Slot { id = id, count = count });
        return true;
    }

    public void AddNewItemInInventory(int id, int count)
    {
        inventory.Add(new Slot { id = id, count = count });
    }

    /// <summary>
    /// Refreshes each slot's count from the saved counts and drops the slots whose count is 0.
    /// </summary>
    public void dHandlerUpdate()
    {
        foreach (List<Slot> slots in new[] { itemsPanel, inventory })
        {
            foreach (Slot slot in slots)
            {
                slot.count = ProtectedPrefs.GetInt(itemKeys[slot.id]);
            }
            slots.RemoveAll(slot => slot.count == 0);
        }
    }
}
