/*
 * Pairs one costume equip slot type with the equipment GameObject attached there.
 */
using UnityEngine;

public class AttachmentPoint : MonoBehaviour {
	
	public Costume.CostumePiece.EquipSlot equipSlotType;
	public GameObject equipment;
}
