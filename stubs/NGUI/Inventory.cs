// Stand-in for NGUI's inventory example classes (the NGUI examples are not available here): item databases,
// base items, game items with a quality, and an equipment that keeps one item per base item (its slot).
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
	public int id16;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	readonly InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem bi) { mBaseItem = bi; }
	internal InvBaseItem aBaseItem { get { return mBaseItem; } }
}

public class InvDatabase : MonoBehaviour
{
	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

	// An item ID holds the database ID in its high 16 bits and the item's id16 in the low ones.
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase lDatabase in list)
			if (lDatabase.databaseID == (id >> 16))
				foreach (InvBaseItem lItem in lDatabase.items) if (lItem.id16 == (id & 0xFFFF)) return lItem;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem, InvGameItem> mItems = new Dictionary<InvBaseItem, InvGameItem>();

	// Equips the item in place of the one of the same base item, and returns that one (or null).
	public InvGameItem Equip(InvGameItem item)
	{
		mItems.TryGetValue(item.aBaseItem, out InvGameItem lPrevious);
		mItems[item.aBaseItem] = item;
		return lPrevious;
	}
}
