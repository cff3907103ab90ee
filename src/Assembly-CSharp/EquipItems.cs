using UnityEngine;

/// <summary>
/// This script demonstrates how easy it is to add a list of the specified items to a game object.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// ID of the items to be equipped. Use -1 to unequip the specified item slot.
	/// In the current database IDs are in range of (0 - 9) and constitute the fixed item types (helm, chest, boots, etc).
	/// </summary>

	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment cd = GetComponent<InvEquipment>();
			if (cd == null) cd = gameObject.AddComponent<InvEquipment>();
			int max = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem item = InvDatabase.FindByID(id);

				if (item != null)
				{
					InvGameItem gi = new InvGameItem(id, item);
					gi.quality = (InvGameItem.Quality)Random.Range(0, max);
					gi.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);

					// Equip the selected item
					cd.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}

		Destroy(this);
	}
}
