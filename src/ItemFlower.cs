/*
 * A UI item that asks ItemManager.instance to create a flower from its prefab when pressed and
 * plays a pickup sound. Initialize sets the prefab and tints the icon with that prefab's
 * SeedColor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ItemFlower :  MonoBehaviour, IPointerDownHandler
{

	[SerializeField] GameObject itemPrefab;
	[SerializeField] AudioClip _pickupSnd;
	public Image icon;	    
    
    public void OnPointerDown(PointerEventData eventData)
	{
		ItemManager.instance.CreateFlower(itemPrefab);
		// Needs an AudioSource on the same object.
		GetComponent<AudioSource>().PlayOneShot(_pickupSnd);
	}

	public void Initialize(GameObject flower)
	{
		itemPrefab = flower;
		// The passed object must carry a Flower component.
		icon.color = flower.GetComponent<Flower>().SeedColor;
	}
}
