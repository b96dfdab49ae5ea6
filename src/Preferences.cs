/*
 * Lazily created singleton for the player's saved settings in PlayerPrefs. The constructor loads
 * every key, with the field initialisers as fallbacks. Every property setter writes all keys back
 * and flushes them at once. Reads are plain field returns, while each assignment costs a full
 * save.
 */
using UnityEngine;

public class Preferences {

	private static Preferences _instance;

	private string _playerName = "Player";
	private int _player;

	private int _unlock;

	private string _date;

	private int _check = 1;
	private int _rateUs = 1;

	private int _playCount;

	Preferences()
	{
		Load();
	}

	public static Preferences Instance
	{
		get
		{
			// The first access builds the instance and loads from PlayerPrefs; later calls return
			// the same object.
			if (_instance == null)
			{
				_instance = new Preferences();
			}

			return _instance;
		}
	}

	void Load()
	{
		// A stored value wins; the field's current value is used only when the key is missing.
		_playerName = PlayerPrefs.GetString ("TrainName", _playerName);
		_player = PlayerPrefs.GetInt ("Player", _player);
		_unlock = PlayerPrefs.GetInt ("Unlock", _unlock);
		_date = PlayerPrefs.GetString ("DateTime", _date);
		_check = PlayerPrefs.GetInt ("Check", _check);
		// Key names must match Save exactly, or a stored value is not read back on the next load.
		_rateUs = PlayerPrefs.GetInt ("_rateUs", _rateUs);
		_playCount = PlayerPrefs.GetInt ("_playCount", _playCount);
	}

	void Save()
	{
		PlayerPrefs.SetString("TrainName", _playerName);
		PlayerPrefs.SetInt ("Player",_player);
		PlayerPrefs.SetInt ("Unlock",_unlock);
		PlayerPrefs.SetString ("DateTime",_date);
		PlayerPrefs.SetInt ("Check",_check);
		PlayerPrefs.SetInt ("_rateUs",_rateUs);
		PlayerPrefs.SetInt ("_playCount",_playCount);
		// Flushes on every setter call, so PlayCount++ does one get and one set, which is one full
		// save.
		PlayerPrefs.Save();
	}

	public void Reset()
	{
		// DeleteAll clears every PlayerPrefs key the game has stored, not only the ones listed
		// here. Load keeps the current field values for missing keys, so they go back to the
		// defaults first.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		_playerName = "Player";
		_player = _unlock = _playCount = 0;
		_date = null;
		_check = _rateUs = 1;
		Load();
	}

	/// <summary>
	/// Each setter writes all seven keys, not only its own.
	/// </summary>
	public string PlayerName
	{
		get
		{
			return _playerName;
		}
		set
		{
			_playerName = value;
			Save();
		}
	}
	public int PlayerNo
	{
		get
		{
			return _player;

		}
		set
		{
			_player = value;
			Save();
		}

	}

	public int Unlock
	{
		get
		{
			return _unlock;

		}
		set
		{
			_unlock = value;
			Save();
		}

	}

	public string SaveDate
	{
		get
		{
			return _date;

		}
		set
		{
			_date = value;
			Save();
		}

	}

	public int Check
	{
		get
		{
			return _check;

		}
		set
		{
			_check = value;
			Save();
		}

	}

	public int RateUs
	{
		get
		{
			return _rateUs;

		}
		set
		{
			_rateUs = value;
			Save();
		}

	}

	public int PlayCount
	{
		get
		{
			return _playCount;

		}
		set
		{
			_playCount = value;
			Save();
		}

	}
}
