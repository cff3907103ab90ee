using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script demonstrates how easy it is to add a random item to a game object.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int max = 12;
		int idx = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[idx];
		InvGameItem item = new InvGameItem(idx, baseItem);

		item.quality = (InvGameItem.Quality)Random.Range(0, max);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		equipment.Equip(item);
	}
}
