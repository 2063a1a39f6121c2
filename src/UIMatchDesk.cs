/*
 * Runs a timed 7x7 match-three round. Awake builds the piece cache from the slot game's symbols
 * and the bet scale, and Start fills the board and starts a half-second clock that ends the round
 * after 60 seconds. Player swaps arrive through Swap or SwapOnDirection, which keep a swap only if
 * it forms a run of three. SwapProcess then repeatedly finds runs, scores them with a rising combo
 * multiplier, removes them and drops in new pieces until no runs remain. matrix is the shared
 * board state, indexed [column,row] with row 0 at the top, and it must be fully populated whenever
 * runs or possible moves are searched. If no swap can form a run, the whole board flies off and is
 * regenerated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMatchDesk : MonoBehaviour
{
	public static UIMatchDesk current;
	
	public UILabel scatterText;
	public UILabel wildText;	
	public UI2DSprite scatterProgress;
	public UI2DSprite wildProgress;
	public UILabel timerText;
	public UILabel coinsText;
	
	public Transform gridTranform;
	public Transform deskTransform;
	
	private float timer = 60;
	
	/// <summary>
	/// Setting a different value tweens the coins label from the old to the new total over 0.3
	/// seconds; setting an equal value does nothing.
	/// </summary>
	public int score
	{
		get { return m_score; }
		set
		{
			if(m_score != value)
			{
				TweenValue.BeginLabel(coinsText, .3f, m_score, value, "{0:0}");
				m_score = value;
			}
		}
	}
	
	/// <summary>
	/// A change also tweens the progress bar fill to value/50, so 25 wilds gives a target of 0.5
	/// and 50 gives 1.
	/// </summary>
	public int wilds
	{
		get { return m_wilds; }
		set
		{
			if(m_wilds != value)
			{
				TweenValue.BeginLabel(wildText, .3f, m_wilds, value, "{0:0}");
				TweenValue.BeginFill(wildProgress, .3f, m_wilds/50f, value/50f);
				m_wilds = value;
			}
		}
	}
	
	/// <summary>
	/// Tweens the scatter label and bar the same way as wilds.
	/// </summary>
	public int scatters
	{
		get { return m_scatters; }
		set
		{
			if(m_scatters != value)
			{
				TweenValue.BeginLabel(scatterText, .3f, m_scatters, value, "{0:0}");
				TweenValue.BeginFill(scatterProgress, .3f, m_scatters/50f, value/50f);
				m_scatters = value;
			}
		}
	}
	
	/// <summary>
	/// Board indexed [column, row]; row 0 is the top row, because GetItemPosition places larger
	/// rows lower.
	/// </summary>
	public MatchItem[,] matrix = new MatchItem[7,7];
	
	private float startTime;
	private float betCoeff = 1;
	
	public bool gameProcess;
	
	/// <summary>
	/// Reads the current desk, so it needs a desk's Awake to have run first.
	/// </summary>
	public static bool isGame{ get {return current.gameProcess;} }
	
	private int m_score;
	private int m_wilds;
	private int m_scatters;
	
	/// <summary>
	/// Static multiplier shared by all desks, multiplied by 3 in every payout.
	/// </summary>
	public static float scoreCoef = 1;
	
	private Dictionary<int, GeneratedItem> itemCache = new Dictionary<int, GeneratedItem>();
	
	public void Awake()
	{
		// Scales payouts with the slot stake: bet 2 on 15 lines gives 30/30 = 1, and bet 4 on 30
		// lines gives 4. SlotGame.current must already exist when this Awake runs.
		betCoeff = SlotGame.current.bet*SlotGame.current.lines/30f;
		current = this;
		FillSpriteList();
	}
	
	void FillSpriteList()
	{
		var symList = SlotGame.current.symbols;
		// Keys 0-5 are plain pieces with ids 0-5. Keys 6 and 7 reuse ids 4 and 5 as wild and
		// scatter, so matching, which compares only id, treats a wild like a plain id 4 piece.
		itemCache.Add(0, new GeneratedItem(0, EMatch3ItemType.item, symList[2].normalSprite));
		itemCache.Add(1, new GeneratedItem(1, EMatch3ItemType.item, symList[3].normalSprite));
		itemCache.Add(2, new GeneratedItem(2, EMatch3ItemType.item, symList[4].normalSprite));
		itemCache.Add(3, new GeneratedItem(3, EMatch3ItemType.item, symList[5].normalSprite));
		itemCache.Add(4, new GeneratedItem(4, EMatch3ItemType.item, symList[1].activeSprite));
		itemCache.Add(5, new GeneratedItem(5, EMatch3ItemType.item, symList[12].activeSprite));
		itemCache.Add(6, new GeneratedItem(4, EMatch3ItemType.wild, symList[1].normalSprite));
		itemCache.Add(7, new GeneratedItem(5, EMatch3ItemType.scatter, symList[12].normalSprite));
	}	
	
	void Start()
	{
		StartCoroutine(StartGame());
	}
	
	IEnumerator StartGame()
	{
		GenerateMatrix();
		// The half-second wait lets the 0.4 second drop-in finish before the clock starts.
		yield return new WaitForSeconds(0.5f);
		startTime = Time.time;
		gameProcess = true;
		StartCoroutine(TimerTick());
	}
	
	IEnumerator RestartGame()
	{
		// Regenerate runs alongside this coroutine, and the clock restarts one second later.
		StartCoroutine(Regenerate());
		yield return new WaitForSeconds(1);
		startTime = Time.time;
		gameProcess = true;
		StartCoroutine(TimerTick());
	}	

	IEnumerator TimerTick()
	{
		// Loops until the desk object is destroyed, refreshing twice a second; nothing updates
		// while gameProcess is false.
		while(gameObject)
		{
			if( gameProcess )
			{
				float elapsed = Time.time - startTime;
				float timeLeft = timer - elapsed;
				if( timeLeft < 0 )
				{
					timeLeft = 0;
					// Clearing gameProcess here means WaitAndFinish starts only once per round.
					gameProcess = false;
					StartCoroutine(WaitAndFinish());
				}
				// Shows whole seconds as MM:SS; for example, 65.7 seconds left truncates to 65 and
				// prints 01:05.
				System.TimeSpan ts = new System.TimeSpan(0,0,(int)timeLeft);
				timerText.text = ts.Minutes.ToString().PadLeft(2,'0')+":"+ts.Seconds.ToString().PadLeft(2,'0');
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	IEnumerator WaitAndFinish()
	{
		yield return new WaitForSeconds(0.5f);
		// Polls every half second until MatchItem.CanMove is true, then shows the result dialog.
		while(!MatchItem.CanMove)
			yield return new WaitForSeconds(0.5f);
		
		int cost = 0;	
		Mach3Dialog.current.ShowWinDialog(score, wilds, scatters, cost);
	}
	
	private void GenerateMatrix()
	{
		matrix = new MatchItem[7,7];
		
		for(int x = 0; x < 7; x++)
			for(int y = 0; y < 7; y++)
			{
				var pos = GetItemPosition(x,y);
				// Each piece starts one board height above its cell and drops in over 0.4 seconds.
				var startPos = pos; startPos.y+= boardSize.y;
				var gen = GenerateItem();			
				// Rerolls until the id passes the check against cells to the left and above. Those
				// cells are already filled because x is the outer loop and y the inner one.
				bool checkResult = CheckSpriteOnGenerate(gen.id,x,y);
				while(!checkResult)
				{
					gen = GenerateItem();
					checkResult = CheckSpriteOnGenerate(gen.id,x,y);
				}
				MatchItem mi = new MatchItem(gen, startPos, deskTransform);
				matrix[x,y] = mi;
				mi.MoveToPosition(pos,0.4f);
			}
	}

	private Vector2 boardSize = new Vector2(784,784);
	private Vector2 cellSize = new Vector2(112,112);	
	
	/// <summary>
	/// Returns the centre of a 112-unit cell, with x growing right and y downward: (0,0) gives
	/// (56,-56) and (6,6) gives (728,-728), inside the 784-unit board.
	/// </summary>
	public Vector2 GetItemPosition(int x, int y)
	{
		var pos = Vector2.zero;
		pos.x = cellSize.x*x + cellSize.x*0.5f;
		pos.y = -cellSize.y*y - cellSize.y*0.5f;
		return pos;
	}
	
	GeneratedItem GenerateItem()
	{			
		// Picks 0-5 evenly. Ids 4 and 5 then have a 20% chance of becoming their wild or scatter
		// entry (keys 6 and 7), so each special piece appears about once in 30 draws.
		var id = Random.Range(0,6);
		
		if(id >= 4)
		{
			var chance = Random.Range(0,100);
			if(chance < 20)
				id += 2;
		}
		return itemCache[id];
	}
	
	bool CheckSpriteOnGenerate(int id, int x, int y)
	{
		// Counts matching ids among up to three cells to the left, which need not be adjacent, and
		// rejects the id on two or more matches. At x=3 with ids A, B, A in columns 0-2, id A is
		// rejected.
		int counter = 0;
		int tempX = x-1;
		while(tempX >= 0 && tempX >= x-3)
		{
			if(matrix[tempX--,y].id == id)
				counter++;
		}
		if(counter > 1)
			return false;
		counter = 0;
		// Applies the same test to up to three cells above.
		var tempY = y-1;
		while(tempY >= 0 && tempY >= y-3)
		{
			if(matrix[x,tempY--].id == id)
				counter++;
		}
		if(counter > 1)
			return false;
		return true;
	}
	
	public bool CanSwap(MatchItem item1, MatchItem item2)
	{
		var pos1 = item1.GetMatrixPosition();
		var pos2 = item2.GetMatrixPosition();
		
		if(Game.debug)
			Debug.LogWarning(pos1 +"  "+ pos2);
		// A Manhattan distance of at most 1 lets orthogonal neighbours pass. Diagonals give 2 and
		// fail, and the same item gives 0 and passes.
		if(Mathf.Abs(pos1.x - pos2.x) + Mathf.Abs(pos1.y - pos2.y) > 1)
			return false;
		return true;
	}
	
	public void Swap(MatchItem item1, MatchItem item2)
	{
		var pos1 = item1.GetMatrixPosition();
		var pos2 = item2.GetMatrixPosition();
		
		item1.MoveToPosition(GetItemPosition(pos2.x, pos2.y),0.2f);
		item2.MoveToPosition(GetItemPosition(pos1.x, pos1.y),0.2f);
		
		// The matrix is swapped before the test because ContainsCombinationForSymbol reads pieces
		// from the matrix at their new positions.
		matrix[pos1.x, pos1.y] = item2;
		matrix[pos2.x, pos2.y] = item1;
		
		if(SwapContainsCombination(item1, pos2, item2, pos1))
			StartCoroutine(SwapProcess());
		else
		{
			// When no run forms, both pieces animate back and the matrix is restored.
			item1.ReturnToPosition(GetItemPosition(pos1.x, pos1.y),0.2f);
			item2.ReturnToPosition(GetItemPosition(pos2.x, pos2.y),0.2f);
			matrix[pos1.x, pos1.y] = item1;
			matrix[pos2.x, pos2.y] = item2;
		}
	}
	
	public void SwapOnDirection(MatchItem item1, Vector2 dir)
	{
		Position pos = item1.GetMatrixPosition();
		// Horizontal movement wins when dir has both components. An off-board target on that axis
		// falls through to the vertical one, and if neither fits nothing happens.
		if(dir.x != 0)
		{
			int x = pos.x + (int)dir.x;
			if(x >= 0 && x < 7)
			{				
				Swap(item1, matrix[x,pos.y]);
				return;			
			}
		}
		if(dir.y != 0)
		{
			int y = pos.y + (int)dir.y;
			if(y >= 0 && y < 7)
			{		
				Swap(item1, matrix[pos.x,y]);
				return;			
			}
		}
	}
	
	bool SwapContainsCombination(MatchItem item1, Position pos1, MatchItem item2, Position pos2)
	{
		return ContainsCombinationForSymbol(item1, pos1) || ContainsCombinationForSymbol(item2, pos2);
	}
	
	bool ContainsCombinationForSymbol(MatchItem item, Position pos)
	{
		// Scans up to two cells on each side of pos along the row, then the column, counting
		// consecutive matches of item.id. Any run of three inside a five-cell window covers its
		// centre, so a true result always involves pos. Example: row ids A A A(pos) B C reach
		// same=3 and return true at B.
		int same = 0;
		int startX = Mathf.Clamp(pos.x - 2, 0, 6);
		int finalX = Mathf.Clamp(pos.x + 2, 0, 6);
		int startY = Mathf.Clamp(pos.y - 2, 0, 6);
		int finalY = Mathf.Clamp(pos.y + 2, 0, 6);
		
		for(int i = startX; i <= finalX; i++)
		{
			if(matrix[i, pos.y].id == item.id)
			{
				same++;
			}
			else
			{
				if(same > 2)
					return true;
				else
					same = 0;
			}
		}
		if(same > 2)
			return true;
		same = 0;
		for(int i = startY; i <= finalY; i++)
		{
			if(matrix[pos.x, i].id == item.id)
			{
				same++;
			}
			else
			{
				if(same > 2)
					return true;
				else
					same = 0;
			}
		}
		if(same > 2)
			return true;
		return false;
	}
	
	IEnumerator SwapProcess()
	{
		yield return new WaitForSeconds(0.3f);

		bool containsWonCombination = true;
		// Each pass pays its runs with multiplier combo (1 for the swap's own runs, 2 for the
		// first cascade, and so on), removes them, waits, and refills. The loop ends when a pass
		// finds no runs.
		int combo = 1;
		while(containsWonCombination)
		{
			var combinations = GetWonCombinations();
			containsWonCombination = combinations.Count > 0;
			if(containsWonCombination)
			{
				combinations = CalcWonResult(combinations, combo);
				RemoveWonCombinations(combinations);
				yield return new WaitForSeconds(0.3f);
				GenerateNewItems();
				yield return new WaitForSeconds(0.2f);
				combo ++;
			}
		}
		
		// Once the board settles, a board with no run-forming move is replaced.
		if(!ContainsSwapCombination())
		{
			if(Game.debug)
				Debug.LogWarning("NO MORE MOVES!!!");

			StartCoroutine(Regenerate());
		}

	}
	
	IEnumerator Regenerate()
	{
		// Flies every piece up one board height, waits for that to finish, removes them all, then
		// builds a fresh matrix.
		for(int x = 0; x < 7; x++)
			for(int y = 0; y < 7; y++)
			{
				var pos = GetItemPosition(x,y); pos.y+= boardSize.y;
				matrix[x,y].MoveToPosition(pos,0.4f);
			}
		yield return new WaitForSeconds(0.6f);
		for(int x = 0; x < 7; x++)
			for(int y = 0; y < 7; y++)		
				matrix[x,y].RemoveItem(0.05f);
		yield return new WaitForSeconds(0.1f);
		GenerateMatrix();
	}
	
	List<List<MatchItem>> CalcWonResult(List<List<MatchItem>> lstAll, int combo)
	{
		List<List<MatchItem>> wonFinal = new List<List<MatchItem>>();
		// Merges lists that share a piece, such as a horizontal and a vertical run crossing in an
		// L or T, into one list without duplicates. It repeats until a whole pass merges nothing,
		// so a chain of overlapping runs ends up in one group.
		bool merged = true;
		while(merged)
		{
			merged = false;
			for(int i = lstAll.Count-1; i>= 0; i--)
			{
				if(lstAll[i] != null)
				{
					for(int j = lstAll.Count-1; j >= 0; j--)
					{
						if(lstAll[j] != null && i != j && CompareLists(lstAll[i],lstAll[j]))
						{
							List<MatchItem> items = new List<MatchItem>();
							foreach(var item in lstAll[i])
								if(!items.Contains(item))
								items.Add(item);
							foreach(var item in lstAll[j])
								if(!items.Contains(item))
								items.Add(item);
							lstAll[i] = items;
							lstAll[j] = null;
							merged = true;
						}
					}
				}
			}
		}
		foreach(var l in lstAll)
			if(l != null && l.Count > 0)
			wonFinal.Add(l);
			
		if(wonFinal.Count > 1)
		wonFinal.Sort(delegate (List<MatchItem> l1, List<MatchItem> l2) {
			return l2.Count.CompareTo(l1.Count);
		});

		int wildsToAdd = 0;
		int scattersToAdd = 0;
		foreach(var lst in wonFinal)
		{
			// Payout per group is round((n-2)^1.5) * scoreCoef*3 * betCoeff, truncated, at least
			// 1, times combo. With both coefficients at 1, 3 pieces pay 3, 4 pieces pay
			// round(2.83)*3 = 9, and 5 pieces pay 15, which doubles to 30 in the first cascade.
			int payout = (int)(Mathf.Round( Mathf.Pow(lst.Count-2,1.5f) ) * (scoreCoef*3) * betCoeff);
			payout = Mathf.Max(1, payout) * combo;
			score += payout;
			// Wild and scatter pieces inside won groups are counted here and added once after all
			// groups, so each counter tweens once.
			foreach(var it in lst)
			{
				if(it.itemType == EMatch3ItemType.scatter)
					scattersToAdd++;
				if(it.itemType == EMatch3ItemType.wild)
					wildsToAdd++;
			}
		}
		
		scatters += scattersToAdd;
		wilds += wildsToAdd;
		return wonFinal;
	}

	bool CompareLists(List<MatchItem> list1, List<MatchItem> list2)
	{
		// Returns true if the lists share any piece by reference. As a side effect, it flags the
		// first shared piece with isCenterScore.
		if(list1 == null || list2 == null)
			return false;
		foreach(var it1 in list1)
		{
			foreach(var it2 in list2)
				if(it1 == it2)
				{
					it1.isCenterScore = true;
					return true;
				}
		}
		return false;
	}	
	
	List<List<MatchItem>> GetWonCombinations()
	{
		var final = new List<List<MatchItem>>();
		var lst = new List<MatchItem>();

		// The first pass scans each column top to bottom and the second pass each row left to
		// right, comparing each cell with the run's first piece and keeping runs of three or more.
		// A piece in both a vertical and a horizontal run ends up in two lists, which
		// CalcWonResult merges. Every cell must be non-null here.
		for(int x = 0; x < 7; x++)	
		{
			lst.Add(matrix[x,0]);
			for(int y = 1; y < 7; y++)
			{
				if(lst[0].id == matrix[x,y].id)
					lst.Add(matrix[x,y]);
				else
				{
					if(lst.Count > 2)
						final.Add(lst);
					lst = new List<MatchItem>();
					lst.Add(matrix[x,y]);
				}
			}
			if(lst.Count > 2)
				final.Add(lst);
			lst = new List<MatchItem>();
		}
		
		for(int y = 0; y < 7; y++)		
		{
			lst.Add(matrix[0,y]);
			for(int x = 1; x < 7; x++)
			{
				if(lst[0].id == matrix[x,y].id)
					lst.Add(matrix[x,y]);
				else
				{
					if(lst.Count > 2)
						final.Add(lst);
					lst = new List<MatchItem>();
					lst.Add(matrix[x,y]);
				}
			}
			if(lst.Count > 2)
				final.Add(lst);
			lst = new List<MatchItem>();
		}
			
		return final;
	}
	
	void RemoveWonCombinations(List<List<MatchItem>> list)
	{
		foreach(var lst in list)
		lst.ForEach((MatchItem i)=>{
			if(i != null)
			i.RemoveItem(0.2f);});
	}
	
	void GenerateNewItems()
	{
		for(int x = 0; x < 7; x++)
		{
			int toGenerateCount = 0;
			// Walks each column from the bottom row up, counting null cells, and moves every piece
			// above a gap down by the gaps counted so far. Example: with nulls at rows 6 and 4,
			// row 5 moves to 6 and rows 3 to 0 move down by two.
			for(int y = 6; y >= 0; y--)
			{
				if(matrix[x,y] == null)
					toGenerateCount ++;
				else
				if(toGenerateCount > 0)
				{
					var pos = GetItemPosition(x,y+toGenerateCount);
					matrix[x,y].MoveToPosition(pos,0.2f);
					matrix[x,y+toGenerateCount] = matrix[x,y];
				}
			}
			if(toGenerateCount > 0)
			{
				// The emptied top rows 0 to count-1 get new pieces, spawned above the board in the
				// same order (row count-i starts at row -i-1) so they fall in together. New pieces
				// are not checked against neighbours, so a refill can form runs that the
				// SwapProcess loop then scores.
				for(int i = 1; i <= toGenerateCount; i++)
				{	
					var gen = GenerateItem();
					MatchItem mi = new MatchItem(gen, GetItemPosition(x,-i-1), deskTransform);
					matrix[x,toGenerateCount-i] = mi;
					
					mi.MoveToPosition(GetItemPosition(x,toGenerateCount-i),0.2f);
				}
			}
		}
	}
	
	bool ContainsSwapCombination()
	{
		// Tries every vertical neighbour pair, then every horizontal pair, by swapping them in the
		// matrix, testing, and swapping back before the result is used, so the board is unchanged
		// whatever it returns.
		for(int x = 0; x <= 6; x++)
			for(int y = 0; y < 6; y++)
			{
				var item1 = matrix[x,y];
				var item2 = matrix[x,y+1];
				matrix[x,y] = item2;
				matrix[x,y+1] = item1;
				bool can = SwapContainsCombination(item1, new Position(x,y+1), item2, new Position(x,y));
				matrix[x,y+1] = item2;
				matrix[x,y] = item1;
				if(can)
					return true;
			}
		for(int y = 0; y <= 6; y++)
			for(int x = 0; x < 6; x++)
			{
				var item1 = matrix[x,y];
				var item2 = matrix[x+1,y];
				matrix[x,y] = item2;
				matrix[x+1,y] = item1;
				bool can = SwapContainsCombination(item1, new Position(x+1,y), item2, new Position(x,y));
				matrix[x+1,y] = item2;
				matrix[x,y] = item1;
				if(can)
					return true;
			}
		return false;
	}
}
