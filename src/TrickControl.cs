/*
 * Times a round and scores the tricks of the PlayerControl on the same object. While GameControl
 * is in Play, Update advances playTime, plays a warning once 10 s before the end, and ends the
 * game after roundDuration. Start forces roundDuration to 120 regardless of any other value.
 * RegisterTrick adds points scaled by timer+1 and sends a label to gc.ComboText.
 */
using UnityEngine;

public class TrickControl : MonoBehaviour 
{
	public int currentPoints;
	public int trickCount;
	PlayerControl pc;
	
	public float playTime;
	public float roundDuration;
	
	
	public GameControl gc;
	
	void Start()
	{
		pc = GetComponent<PlayerControl>();
		
		roundDuration = 120;
	}
	
	void Update()
	{
		if(gc != null)
		{
			if(gc.gameState == GameControl.GameState.Play)
			{
				playTime += Time.deltaTime;
				
				// True only on the frame that crosses roundDuration-10, which is 110 s for a 120 s
				// round.
				if(playTime > roundDuration-10 && playTime-Time.deltaTime <= roundDuration-10)
				{
					pc.PlaySound("Warning", false);
				}
				
				// gc.ExitGame() is called on every frame after the round runs out until gameState
				// leaves Play.
				if(playTime > roundDuration)
				{
					gc.ExitGame();
				}
			}
		}
	}
	
	public void RegisterTrick(Trick trick, float timer = 0)
	{		
		// Points scale linearly with held time. For example, a BoardSlide with timer 2.5 scores
		// 300*3.5 = 1050, and timer 0 gives the base value.
		currentPoints += Mathf.RoundToInt(PointsPerTrick(trick) * (timer + 1));
		trickCount++;
		
		string s = trick.ToString();
		
		if(timer > 0)
		{
			// A timed trick is labelled like "BoardSlide 2.5s".
			s += " " + timer.ToString("F1") + "s";
		}
		
		gc.ComboText(s);
	}
	
	/// <summary>
	/// Base points per trick; None and any trick not listed get 100.
	/// </summary>
	public int PointsPerTrick(Trick trick)
	{
		switch(trick)
		{
			case Trick.None:
				return 100;
			
			case Trick.HeelWhip:
				return 100;
			
			case Trick.TailWhip:
				return 100;
			
			case Trick.FrontFlip:
				return 150;
			
			case Trick.BackFlip:
				return 150;
			
			case Trick.Right360:
				return 150;
			
			case Trick.Left360:
				return 150;
			
			case Trick.BarSpinRight:
				return 100;
			
			case Trick.BarSpinLeft:
				return 100;
			
			case Trick.OneHander:
				return 150;
			
			case Trick.Bri:
				return 200;
			
			case Trick.BunnyHop:
				return 100;
			
			case Trick.NoFooter:
				return 150;
			
			case Trick.TailGrab:
				return 150;
			
			case Trick.BoardSlide:
				return 300;
			
			case Trick.NoseGrind:
				return 350;
			
			case Trick.TailGrind:
				return 100;
			
			case Trick.SmithGrind:
				return 350;
			
			case Trick.FeebleGrind:
				return 100;
			
			case Trick.HandPlant:
				return 500;
			
			case Trick.EggPlant:
				return 500;
			
			case Trick.BarSpinBarSpin:
				return 250;
			
			case Trick.FingerWhipLeft:
				return 300;
			
			case Trick.FingerWhipRight:
				return 300;
			
			case Trick.CannonBall:
				return 350;
			
			case Trick.NothingFrontFlip:
				return 350;
			
			case Trick.Balance:
				return 100;
			
			default:
			return 100;
			
		}
	}
}
