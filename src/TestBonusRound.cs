/*
 * Estimates bonus-round payouts by simulation. Each round starts with 10 spins, each spin draws
 * one of twelve outcomes uniformly, and SpinStatistics adds up each round's credits, mysteries and
 * spins taken. Every 1000 rounds the coroutine logs the running averages per round and yields a
 * frame. It never stops.
 */
using System.Collections;
using UnityEngine;

public struct SpinStatistics
{
	public int wonCredits;
	public int wonMysterys;
	public int totalSpins;
	
	private int entryCounter;
	
	public SpinStatistics(int pWonCredits, int pWonMysterys, int pTotalSpins)
	{
		wonCredits = pWonCredits;
		wonMysterys = pWonMysterys;
		totalSpins = pTotalSpins;
		
		entryCounter = 0;
	}
	public void AddStatistic(int pWonCredits, int pWonMysterys, int pTotalSpins)
	{
		wonCredits += pWonCredits;
		wonMysterys += pWonMysterys;
		totalSpins += pTotalSpins;
		
		++entryCounter;
	}
	public string GetData()
	{
		// Averages per round added. entryCounter is nonzero only after AddStatistic, and the
		// simulator first calls this after 1000 additions.
		return "credits: " + (1f * wonCredits / entryCounter).ToString("F02")
		     + ", mysterys: " + (1f * wonMysterys / entryCounter).ToString("F02")
		     + ", spins: " + (1f * totalSpins / entryCounter).ToString("F02");
	}
}

public class TestBonusRound :  MonoBehaviour
{
    #region Methods
	
    #region Unity Methods
	
    void Start()
    {
        StartCoroutine(Simulate());
    }
	
    #endregion
	
    private IEnumerator Simulate()
    {
		
		SpinStatistics stats = new SpinStatistics(0, 0, 0);
		
		int simsPerFrame = 1000;
		
		int simCounter = 0;
		
		int startSpins = 10;
		
		int spinsRemaining = startSpins;
		
		// Indices 0 to 2 pay their value in credits, -5 gives 5 mysteries and -1 adds 4 spins.
		// With a 1-in-12 chance of 4 more spins, a round averages 10 / (1 - 4/12) = 15 spins. That
		// gives 15 × 15/12 = 18.75 credits and 15 × 5/12 = 6.25 mysteries.
		int[] roll = new int[] { 6, 6, 3, 3, -5, 0, 0, 0, 0, 0, 0, -1 };
		
		while(true)
		{
			spinsRemaining = startSpins;
			
			int wonCredits = 0;
			int wonMysteries = 0;
			int timesSpinned = 0;
			
            while (spinsRemaining > 0)
            {
                ++timesSpinned;
                int rId = Random.Range(0, roll.Length);

                if (rId <= 2) //Won Credits
                {
                    wonCredits += roll[rId];
                }
                else if (roll[rId] == -5) //Add Wildcards
                {
                    wonMysteries += 5;
                }
                else if (roll[rId] == -1) //Add Spins
                {
                    spinsRemaining += 4;
                }
				--spinsRemaining;
            }

            stats.AddStatistic(wonCredits, wonMysteries, timesSpinned);
			
			++simCounter;
			if(simCounter >= simsPerFrame )
			{
				simCounter = 0;
				Debug.Log(stats.GetData());
				yield return null;
			}
		}
	}
    #endregion
}
