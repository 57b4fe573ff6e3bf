/*
 * Switches the game between play and pause through the object named "Game", which Start looks up.
 * ShowPauseMenu activates the play, restart and stop buttons, shows the pause menu, hides the
 * pause button, pauses the game and broadcasts fadeIn to this object and its children.
 * HidePauseMenu sets the three buttons inactive, hides the menu, shows the pause button and
 * resumes play.
 */
using UnityEngine;
using System;

[Serializable]
public class Hud : MonoBehaviour
{
	public GameObject			pauseMenu;
	public GameObject			pauseButton;
	public GameObject			playButton;
	public GameObject			restartButton;
	public GameObject			stopButton;
	public GameObject			artistName;
	
	private Game				_game;
	
	public virtual void Start ()
	{
		GameObject				game		= GameObject.Find("Game");
									_game		= (Game) game.GetComponent("Game");
	}
		
	
	public virtual void ShowPauseMenu()
	{
		// Until Start has found the Game component, both menu calls return without doing anything.
		if (_game == null)
		{
			return;
		}
		
		PlayButton				play		= (PlayButton) playButton.GetComponent("PlayButton");
									play.isActive	= true;
		
		RestartButton			restart		= (RestartButton) restartButton.GetComponent("RestartButton");
									restart.isActive = true;
		
		StopButton				stop		= (StopButton) stopButton.GetComponent("StopButton");
									stop.isActive	= true;
		
		pauseMenu.active		= true;
		pauseButton.active		= false;
		
		// configure menu
		PauseMenu				pause		= (PauseMenu) pauseMenu.GetComponent("PauseMenu");
									pause.Show();
		
		// pause game
		_game.Pause();
		
		// fade in hud pause components
		BroadcastMessage("fadeIn");
	}
	
	
	public virtual void HidePauseMenu()
	{
		if (_game == null)
		{
			return;
		}
		
		PlayButton				play		= (PlayButton) playButton.GetComponent("PlayButton");
									play.isActive	= false;
		
		RestartButton			restart		= (RestartButton) restartButton.GetComponent("RestartButton");
									restart.isActive = false;
		
		StopButton				stop		= (StopButton) stopButton.GetComponent("StopButton");
									stop.isActive	= false;
		
		PauseMenu				menu		= (PauseMenu) pauseMenu.GetComponent("PauseMenu");
		menu.Hide();
		
		pauseButton.active		= true;
		
		_game.Play();
	}
	
	
	public virtual void SetArtistName(string name)
	{
		artistName.active = true;
		artistName.SendMessage ("SetArtistName", name);
	}

	public virtual void OnApplicationPause (bool pause)
	{
		// The pause argument is not read, so the menu is shown when the application is paused and
		// also when it resumes.
		ShowPauseMenu ();
	}
	
	public virtual void Main () {
		
	}
}
