/*
 * Tracks the balls launched by one kick, so the level manager is told about the kick only once,
 * when the last ball finishes. The kick counts as scored if any ball in the group scored.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallGroup
{
	private LevelManager _levelMgr;
	private List<Ball> _ballList;
	private int _iBallsAdded;
	private int _iBallsScored;
	private float _fAddedTime;

	public BallGroup( LevelManager lm )
	{
		_levelMgr		= lm;
		_ballList		= new List<Ball>();
		_iBallsAdded	= 0;
		_iBallsScored	= 0;
	}

	public void AddBall( Ball b )
	{

		_ballList.Add( b );
		_iBallsAdded++;
	}

	/// <summary>
	/// Unknown or already removed balls return 0, as does every finish but the last. Added time is
	/// not summed; the last scoring ball's value is used.
	/// </summary>
	public int OnBallFinished( Ball b, bool bScored, float addedTime = 0f )
	{
		if ( _ballList.Contains(b) )
		{
			_ballList.Remove( b );
			if ( bScored )
			{
				_iBallsScored++;
				_fAddedTime = addedTime;
			}
			_iBallsAdded--;

			if ( _iBallsAdded == 0 )
			{
				if ( _iBallsScored == 0 )
				{
					return _levelMgr.OnBallFinished( false );
				} else
				{ // add time from powerups if needed
					if ( _fAddedTime > 0f )
					{
						_levelMgr.LevelTime += _fAddedTime;
						_levelMgr.FeedbackSecondsAdded( Mathf.RoundToInt(_fAddedTime) );
					}
					return _levelMgr.OnBallFinished( true );
				}
			}
		}

		return 0;
	}
}
