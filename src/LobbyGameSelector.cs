/*
 * Drives a circular lobby carousel where 19 holders sit around a ring and each drag shifts every
 * holder's angle. A quick release starts a spin in Update that slows down, and every release ends
 * with OnEndDrag choosing a holder and auto-scrolling toward 180 degrees. InitItems builds the
 * holders and must run first; the static instance serves curves and neighbouring items.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyGameSelector : MonoBehaviour
{
	public static LobbyGameSelector instance;
	List<LobbyGameItem> bkpItemsList;
	int minIndex = 0;
	int maxIndex;

	[SerializeField]
	public AnimationCurve rotationCurve = new AnimationCurve();
	public AnimationCurve deptCurve = new AnimationCurve();
	public AnimationCurve posCurve = new AnimationCurve();

	public float width = 600;
	float x = 0f;
	public float z = 1200;
	public float r = 800;
	public float r_coeff = 1.4f;

	public List<LobbyGameItem> itemsList = new List<LobbyGameItem>();
	public List<LobbyGameItemHolder> holderList = new List<LobbyGameItemHolder>();
	bool autoScroll = false;
	Vector2 deltaScroll = Vector2.zero;
	bool speedScroll = false;
	float targetDelta;

	float timeScroll;

	float speed;

	void Awake()
	{
		bkpItemsList = itemsList;
		instance = this;
	}

	void CreateHolders()
	{
		// Holders are spaced 360/19, about 18.95 degrees, apart going down from 180, so holder 0
		// starts at 180 and holder 18 near -161.
		float angle = 360f / 19;
		float currentAngle = 180f;

		for(int i = 0; i < 19; i++)
		{
			LobbyGameItemHolder holder = LobbyGameItemHolder.Create(transform);
			holder.m_currentAngle = currentAngle;
			holder.UpdateItemPosition(x, z, r, r_coeff);
			currentAngle -=angle;

			holderList.Add(holder);
		}
		for(int i = 0; i < 19; i++)
		{
			LobbyGameItemHolder holder = holderList[i];

			if(i > 0)
			{
				holder.prevHolder = holderList[i - 1];
			}

			if(i < 18)
			{
				holder.nextHolder = holderList[i + 1];
			}
		}

		holderList[0].prevHolder = holderList[18];
		holderList[18].nextHolder = holderList[0];
	}

	public static LobbyGameItem GetPrevItem(LobbyGameItem item)
	{
		// Wraps so the first item's previous is the last; an item not in the list gives index -1
		// and also returns the last.
		int index = instance.itemsList.IndexOf(item);
		if(index > 0)
			return instance.itemsList[index - 1];
		else
			return instance.itemsList[instance.itemsList.Count - 1];
	}

	public static LobbyGameItem GetNextItem(LobbyGameItem item)
	{
		int index = instance.itemsList.IndexOf(item);
		if(index < instance.itemsList.Count - 1)
			return instance.itemsList[index + 1];
		else
			return instance.itemsList[0];
	}

	public void RemoveEmptyItems()
	{
		// Walks backwards so RemoveAt never shifts an item not yet checked; an other-games item is
		// dropped when its controller list is empty.
		for(int i = itemsList.Count - 1; i >= 0; i--)
		{
			LobbyGameItem item = itemsList[i];
			if(item.isOtherGames)
			{
				if(item.other_games_id == 1 && OtherGamesController.current.otherGamesListIcons.Count == 0)
				{
					itemsList.RemoveAt(i);
					Destroy(item.gameObject);
				}else
				if(item.other_games_id == 2 && OtherGamesController.current.otherGamesListBanners.Count == 0)
				{
					itemsList.RemoveAt(i);
					Destroy(item.gameObject);
				}else 
				if(item.other_games_id == 3 && OtherGamesController.current.otherGamesListDirect.Count == 0)
				{
					itemsList.RemoveAt(i);
					Destroy(item.gameObject);
				}
			}
		}
	}

	public void InitItems(List<GameInfo> gameInfoList, int initPosition)
	{
		foreach(LobbyGameItem item in itemsList)
		{
			if(item.game_id == 0) continue;
			GameInfo gInfo = gameInfoList.Find(delegate(GameInfo g) {
				return g.id == item.game_id;
			});
			item.Init(gInfo);
		}

		//create holders

		CreateHolders();

		for(int i = 0; i < itemsList.Count; i++){
			itemsList[i].gameObject.SetActive(false);
		}
		int index = 0;
		if(Game.current.currentGame != null)
		{
			LobbyGameItem item = itemsList.Find(delegate(LobbyGameItem i) {
				return i.game_id == Game.current.currentGame.game_id;
			});
			
			if(item != null)
				index = itemsList.IndexOf(item);
		}
		// Rotates the list left so the current game comes first: items A B C D E with index 2
		// become C D E A B.
		if (index > 0)
		{
			List<LobbyGameItem> rangeItems = itemsList.GetRange(0, index);
			
			itemsList.RemoveRange(0, index);
			itemsList.AddRange(rangeItems);
		}
		
		// The first four items go to holders 0 to 3, so fewer than four items throws.
		for(int i = 0; i < 4; i++)
		{
			holderList[i].SetItem(itemsList[i]);
		}
		
		// The last three items fill holders 18, 17 and 16, so with items A to J holder 18 shows J
		// and holder 16 shows H.
		int itemSelectIndex = itemsList.Count - 1;
		for(int i = holderList.Count - 1; i > holderList.Count - 4; i--)
		{
			holderList[i].SetItem(itemsList[itemSelectIndex--]);
		}
	}

	public void OnDrag(Vector2 v)
	{
		// The running total feeds the flick test in OnPress, and the ring moves one tenth of the
		// horizontal drag per call.
		deltaScroll += v;
		SetDeltaPositions(v.x / 10);
	}

	public void OnPress(bool pressed)
	{
		if(pressed)
		{
			speedScroll = false;
			deltaScroll = Vector2.zero;	
			timeScroll = Time.time;
		}else
		{
			float delta = Time.time - timeScroll;

			// A flick needs under 0.3 s and over 300 of horizontal drag; 400 in 0.2 s gives 2000,
			// then a speed of 200 after the division.
			if(delta < 0.3f && Mathf.Abs(deltaScroll.x) > 300)
			{	
				speed = deltaScroll.x / delta;
				speed /= 10f;
				speedScroll = true;
			}else
			{
				OnEndDrag();
			}
		}
	}

	void Update()
	{
		if(speedScroll)
		{
			SetDeltaPositions(Time.deltaTime * speed);
			
			// Speed loses 4% each frame. Below 20 the spin ends, and autoScroll is set before
			// OnEndDrag so it takes the direction-based choice.
			speed *= 0.96f;
			if(Mathf.Abs(speed) < 20)
			{
				speedScroll = false;	
				autoScroll = true;
				OnEndDrag();
			}
		}
		if(autoScroll)
		{
			float lastDelta = targetDelta;
			// targetDelta steps toward 180 by up to 30 degrees per second, and every holder shifts
			// by that same step; a frame with no change ends it.
			targetDelta = Mathf.MoveTowardsAngle(targetDelta, 180, Time.deltaTime * 30f);
			SetDeltaPositions(lastDelta - targetDelta);
			if(lastDelta == targetDelta)
			{
				autoScroll = false;
			}
		}
	}

	public static float GetRotation(float pos)
	{
		return instance.rotationCurve.Evaluate(pos);
	}

	public static Vector3 GetPosition(float pos)
	{
		float z = instance.deptCurve.Evaluate(pos);
		Vector3 p = Vector3.zero;
		p.x = instance.posCurve.Evaluate(pos);
		p.z = z;
		return p;
	}

	public void SetDeltaPositions(float delta)
	{
		if(delta > 0)
		{
			for(int i = holderList.Count - 1; i >= 0; i--)
			{
				holderList[i].currentAngle -= delta;
				holderList[i].UpdateItemPosition(x, z, r, r_coeff);
			}
		}else
		{
			for(int i = 0; i < holderList.Count; i ++)
			{
				holderList[i].currentAngle -= delta;
				holderList[i].UpdateItemPosition(x, z, r, r_coeff);
			}
		}
	}

	
	public void OnEndDrag()
	{
		// dir is -1 after a net rightward drag and 1 otherwise.
		float dir = deltaScroll.x > 0 ?  -1 : 1;
		LobbyGameItemHolder selectedHolder = holderList[0];
		float diff = 180f;
		foreach(LobbyGameItemHolder itemHolder in holderList)
		{
			// A plain release picks the holder whose absolute angle is nearest 180. During
			// auto-scroll, dir 1 picks the largest positive angle and dir -1 the most negative
			// one, and holder 0 stays chosen if none qualifies.
			if(!autoScroll)
			{
				if(180f - Mathf.Abs(itemHolder.currentAngle) < diff)
				{
					diff = 180f - Mathf.Abs(itemHolder.currentAngle);
					selectedHolder = itemHolder;
				}
			}else
			if(dir > 0 && 180f - itemHolder.currentAngle < diff)
			{
				diff = 180f - itemHolder.currentAngle;
				selectedHolder = itemHolder;
			}else
			if(dir < 0 && 180f - itemHolder.currentAngle > diff)
			{
				diff = 180f - itemHolder.currentAngle;
				selectedHolder = itemHolder;
			}
		}
		targetDelta = selectedHolder.currentAngle;
		autoScroll = true;
	}
}
