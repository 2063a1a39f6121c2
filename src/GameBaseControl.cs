/*
 * Base class for controls whose buttons lock and unlock on global slot events. Awake collects
 * every UIButtonColor below the object, including inactive ones and its own. It then subscribes
 * and calls RegisterListeners, and OnDestroy mirrors this with UnregisterListeners. With
 * LockOnFreeSpins set, free spins lock the buttons and ignore unlock events until the free-spins
 * win is shown. Derived classes can override both lock handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBaseControl : MonoBehaviour 
{
	public bool LockOnFreeSpins;
	private bool freeSpinsIsLocked;
	
    private static System.Action<UIButtonColor> LockAction = child => child.isEnabled = false;
    private static System.Action<UIButtonColor> UnlockAction = child => child.isEnabled = true;
	
	private List<UIButtonColor> childControls = new List<UIButtonColor>();
	private void Awake()
	{
		// GetComponentsInChildren also returns components on the object itself, so the Contains
		// check keeps the list free of duplicates.
		gameObject.GetComponentsInChildren<UIButtonColor>(true, childControls);
		var button = GetComponent<UIButtonColor>();
		if (button != null && !childControls.Contains(button))
		{	
			childControls.Add(button);
		}
		
		EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons, OnLockButtons);
		EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, OnUnlockButtons);
		EventAggregator.AddListener(ESlotEvent.SlotEventStartFreeSpins, LockFreeSpins);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowFreeSpinsWin, UnlockFreeSpins);
		RegisterListeners();
	}
	
	public virtual void RegisterListeners(){}

	
	private void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons, OnLockButtons);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, OnUnlockButtons);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStartFreeSpins, LockFreeSpins);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowFreeSpinsWin, UnlockFreeSpins);
		UnregisterListeners();
	}
	
	public virtual void UnregisterListeners(){}

	public virtual void OnLockButtons(EventMessage mes)
	{
		childControls.ForEach(LockAction);
	}
	
	public virtual void OnUnlockButtons(EventMessage mes)
	{	
		// While locked for free spins, ordinary unlock events are ignored.
		if (LockOnFreeSpins && freeSpinsIsLocked)
		{
			return;
		}
		childControls.ForEach(UnlockAction);
	}
	
	private void LockFreeSpins(EventMessage mes)
	{
		if (LockOnFreeSpins)
		{
			freeSpinsIsLocked = true;
			OnLockButtons(null);	
		}
	}
	
	private void UnlockFreeSpins(EventMessage mes)
	{
		if (LockOnFreeSpins && freeSpinsIsLocked)
		{
			// The flag is cleared before the call, otherwise OnUnlockButtons would return early.
			// The call goes to any derived override, such as BoostControl's extra checks.
			freeSpinsIsLocked = false;
			OnUnlockButtons(null);	
		}
	}

}
