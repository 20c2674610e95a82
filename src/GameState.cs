/*
 * Holds a GameManager, a GameSession and an int, each read and written through a property that
 * stores or returns its backing field unchanged.
 */
using UnityEngine;

public class GameState
{
	public GameManager Manager
	{
		get
		{
			return this.manager;
		}
		set
		{
			this.manager = value;
		}
	}

	public GameSession Session
	{
		get
		{
			return this.session;
		}
		set
		{
			this.session = value;
		}
	}

	public int Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	private GameManager manager;

	private GameSession session;

	private int value;
}
