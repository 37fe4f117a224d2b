/*
 * Runs a dog shop screen over PlayerPrefs. Each dog's ownership, its saved skill levels and two
 * selection indices live in keys built from the dog index: DogSelected is the dog being viewed and
 * DogReadyToPlay is the owned dog last confirmed. Each enable grants at most one pending unlocked
 * dog, then UpdateDogButtonsState rebuilds the view from the selected dog and copies its levels
 * into the five *_int fields. UpdateStars draws those fields, writes the dog's levels back to
 * PlayerPrefs and refreshes the prices. Dog and skill purchases spend bones through
 * MainMenuManager and fall back to OpenShopBones when bones run short; Dog holds the stats and its
 * six subclasses are the catalog GetDog builds for indices 1 to 6.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class DogShop : MonoBehaviour
{
    /// <summary>
    /// Shows the price of the viewed dog; it is written only while that dog is not owned.
    /// </summary>
    public Text currentDogCost_txt;
	/// <summary>
	/// Active only while the viewed dog is not owned.
	/// </summary>
	public GameObject buyButton_go;
	public Text currentDogName_txt;

	/// <summary>
	/// Levels of the dog on screen, capped at 5 by AddSkill. UpdateDogButtonsState copies them from
	/// the dog, AddSkill raises them by one, and UpdateStars and UpdateCostSkills read them.
	/// </summary>
	public int speed_int;
	/// <summary>
	/// UpdateStars loops over this array's length and uses the same index on the other four star
	/// arrays, so each of those must be at least as long.
	/// </summary>
	public Image[] speed_imgs;
	public Image speedBone_img;
	public Text speedCost_txt;
	
	public int obey_int;
	public Image[] obey_imgs;
	public Image obeyBone_img;
	public Text obeyCost_txt;
	
	public int stealth_int;
	public Image[] stealth_imgs;
	public Image stealthBone_img;
	public Text stealthCost_txt;
	
	public int bark_int;
	public Image[] bark_imgs;
	public Image barkBone_img;
	public Text barkCost_txt;

	public int strength_int;
	public Image[] strength_imgs;
	public Image strengthBone_img;
	public Text strengthCost_txt;

	/// <summary>
	/// Background tints: disabled for unowned dogs, enabled for owned ones, and selected for the
	/// ready dog or the owned dog being viewed.
	/// </summary>
	public Color DisabledDog_color;
	public Color EnabledDog_color;
	public Color SelectedDog_color;
	/// <summary>
	/// One background per dog, matched by index in UpdateDogButtonsState: VAM 1, EKI 2, GIN 3, BIN
	/// 4, RUB 5, GON 6.
	/// </summary>
	public Image EKIBG_img;
	public Image VAMBG_img;
	public Image GINBG_img;
	public Image BINBG_img;
	public Image RUBBG_img;
	public Image GONBG_img;

	public Dog currentDog;

	/// <summary>
	/// Object that OpenShopBones activates.
	/// </summary>
	public GameObject shopBones;

	/// <summary>
	/// Skill buttons in the order speed, obey, stealth, bark, strength. UpdateCostSkills disables
	/// entries 0 to 4 by that order, so at least five are needed.
	/// </summary>
	public Button[] addSkills_btn;

	/// <summary>
	/// Upper bound of the unlock scan, matching the six indices GetDog knows.
	/// </summary>
	const int TOTAL_DOGS=6;
	
	private void OnEnable()
	{
		// Copying DogReadyToPlay into DogSelected first makes the screen open on the owned dog
		// last confirmed, not on one that was only browsed.
		if (PlayerPrefs.HasKey("DogReadyToPlay"))
		{
			PlayerPrefs.SetInt("DogSelected",PlayerPrefs.GetInt("DogReadyToPlay"));
		}

		// Unlocks are granted before the refresh, so the new dog's keys and selection are in place
		// when the view is built.
		CheckIfDogUnblocked();
		UpdateDogButtonsState();
		// The first opening selects the dog made ready above, once its keys are saved.
		PlayerPrefs.SetInt("DogSelected",PlayerPrefs.GetInt("DogReadyToPlay"));
		// Called again to cover the case where no dog was resolved and UpdateStars was skipped; it
		// then shows whatever levels the fields already hold.
		UpdateCostSkills();
		
		// Analytics
		Analytics.CustomEvent("DOG_INVENTORY_OPENED");
	}

	/// <summary>
	/// Scans indices 1 to 6 for a DogUnblocked flag and grants only the first one found, deleting
	/// that flag so it is not granted twice. Later flags wait for the next enable: with flags for 3
	/// and 5, dog 3 comes now and dog 5 on the next opening.
	/// </summary>
	void CheckIfDogUnblocked()
	{
		int dog_idx = 1;
		bool has_unblocked_new = false;
		while (dog_idx <= TOTAL_DOGS && !has_unblocked_new)
		{
			if(PlayerPrefs.HasKey("DogUnblocked"+dog_idx))
			{
				has_unblocked_new=true;
				PlayerPrefs.DeleteKey("DogUnblocked"+dog_idx);
				FreeBuyDog(dog_idx);
				MainMenuManager.instance.ShowMessage("New Dog","Congrats, you have unlocked a new dog!!");
			}
			dog_idx++;
		}
	}

	/// <summary>
	/// Tints every background from ownership, then resolves the selected dog. An owned dog becomes
	/// DogReadyToPlay, hides the buy button and enables the skill buttons; an unowned one shows its
	/// price and disables them.
	/// </summary>
	void UpdateDogButtonsState()
	{
		VAMBG_img.color = EnabledDog_color; // Dog 1 is always visible
		if (PlayerPrefs.HasKey("DogBought2"))
		{
			EKIBG_img.color = EnabledDog_color;
		}
		else
		{
			EKIBG_img.color = DisabledDog_color;
		}

		if (PlayerPrefs.HasKey("DogBought3"))
		{
			GINBG_img.color = EnabledDog_color;
		}
		else
		{
			GINBG_img.color = DisabledDog_color;
		}

		if (PlayerPrefs.HasKey("DogBought4"))
		{
			BINBG_img.color = EnabledDog_color;
		}
		else
		{
			BINBG_img.color = DisabledDog_color;
		}

		if (PlayerPrefs.HasKey("DogBought5"))
		{
			RUBBG_img.color = EnabledDog_color;
		}
		else
		{
			RUBBG_img.color = DisabledDog_color;
		}

		if (PlayerPrefs.HasKey("DogBought6"))
		{
			GONBG_img.color = EnabledDog_color;
		}
		else
		{
			GONBG_img.color = DisabledDog_color;
		}

		Dog currentDog = GetCurrentDogSelected();

		if (currentDog != null)
		{
			// Switches on the id the dog carries, which for an owned dog comes from its saved
			// Dog{n}_ID key. An id outside 1 to 6 matches no case and leaves the buttons and price
			// as they were.
			switch (currentDog.GetId())
			{
				// Dog 1 needs no ownership check, matching HasBoughtDog.
				case 1:
					VAMBG_img.color = SelectedDog_color;
					PlayerPrefs.SetInt("DogReadyToPlay",1);
					buyButton_go.SetActive(false);
					EnableAddSkillButtons(true);
					break;
				case 2:
					if (HasBoughtDog(2))
					{
						EnableAddSkillButtons(true);
						EKIBG_img.color = SelectedDog_color;
						PlayerPrefs.SetInt("DogReadyToPlay",2);
						buyButton_go.SetActive(false);
					}
					else
					{
						EnableAddSkillButtons(false);
						buyButton_go.SetActive(true);
						currentDogCost_txt.text = currentDog.GetCost().ToString();
					}
					
					break;
				case 3:
					if (HasBoughtDog(3))
					{
						EnableAddSkillButtons(true);
						GINBG_img.color = SelectedDog_color;
						PlayerPrefs.SetInt("DogReadyToPlay",3);
						buyButton_go.SetActive(false);
					}
					else
					{
						EnableAddSkillButtons(false);
						buyButton_go.SetActive(true);
						currentDogCost_txt.text = currentDog.GetCost().ToString();
					}
					
					break;
				case 4:
					if (HasBoughtDog(4))
					{
						EnableAddSkillButtons(true);
						BINBG_img.color = SelectedDog_color;
						PlayerPrefs.SetInt("DogReadyToPlay",4);
						buyButton_go.SetActive(false);
					}
					else
					{
						EnableAddSkillButtons(false);
						buyButton_go.SetActive(true);
						currentDogCost_txt.text = currentDog.GetCost().ToString();
					}
					
					break;
				case 5:
					if (HasBoughtDog(5))
					{
						EnableAddSkillButtons(true);
						RUBBG_img.color = SelectedDog_color;
						PlayerPrefs.SetInt("DogReadyToPlay",5);
						buyButton_go.SetActive(false);
					}
					else
					{
						EnableAddSkillButtons(false);
						buyButton_go.SetActive(true);
						currentDogCost_txt.text = currentDog.GetCost().ToString();
					}
					break;
				case 6:
					if (HasBoughtDog(6))
					{
						EnableAddSkillButtons(true);
						GONBG_img.color = SelectedDog_color;
						PlayerPrefs.SetInt("DogReadyToPlay",6);
						buyButton_go.SetActive(false);
					}
					else
					{
						EnableAddSkillButtons(false);
						buyButton_go.SetActive(true);
						currentDogCost_txt.text = currentDog.GetCost().ToString();
					}
					
					break;
			}
			currentDogName_txt.text = currentDog.GetName();
			speed_int = currentDog.GetSpeed();
			obey_int = currentDog.GetObey();
			stealth_int = currentDog.GetStealth();
			bark_int = currentDog.GetBark();
			strength_int = currentDog.Getstrength();

			// Re-tints the ready dog afterwards, so it still stands out while an unowned dog is
			// viewed.
			if (PlayerPrefs.HasKey("DogReadyToPlay"))
			{
				switch (PlayerPrefs.GetInt("DogReadyToPlay"))
				{
					case 1:
						VAMBG_img.color = SelectedDog_color;
						break;
					case 2:
						EKIBG_img.color = SelectedDog_color;
						break;
					case 3:
						GINBG_img.color = SelectedDog_color;
						break;
					case 4:
						BINBG_img.color = SelectedDog_color;
						break;
					case 5:
						RUBBG_img.color = SelectedDog_color;
						break;
					case 6:
						GONBG_img.color = SelectedDog_color;
						break;
				}
			}
			else
			{
				// Select Default Dog
				VAMBG_img.color = SelectedDog_color;
				// With no ready dog recorded yet, dog 1 is made the ready one.
				PlayerPrefs.SetInt("DogReadyToPlay",1);
			}

			// UpdateStars also saves this dog's levels and refreshes the prices.
			// EnableAddSkillButtons ran first, so UpdateCostSkills can then turn off only the
			// maxed skills.
			UpdateStars(currentDog);
		}
	}
	
	/// <summary>
	/// Dog 1 is owned from the start. For the others only the presence of DogBought{n} counts, not
	/// its stored value.
	/// </summary>
	public bool HasBoughtDog(int _idxDog)
	{
		if (_idxDog == 1)
		{
			return true;
		}
		
		string pref = "DogBought"+_idxDog;

		return PlayerPrefs.HasKey(pref);
	}

	/// <summary>
	/// An owned dog is rebuilt from its saved keys, so upgraded levels show; an unowned one gets
	/// GetDog's catalog defaults, or null outside 1 to 6. With no DogSelected key at all it returns
	/// dog 1's catalog entry. Each call returns a new object, so changes to it persist only through
	/// SaveSkills.
	/// </summary>
	public Dog GetCurrentDogSelected()
	{
		Dog _currentDog = null;
		if (PlayerPrefs.HasKey("DogSelected"))
		{
			int _currentDogIdx = PlayerPrefs.GetInt("DogSelected");
			
			if (HasBoughtDog(_currentDogIdx))
			{
				_currentDog = new Dog();
				// Reads the keys SaveSkills writes; a missing integer key reads as the PlayerPrefs
				// default of 0.
				_currentDog.SetId(PlayerPrefs.GetInt("Dog"+_currentDogIdx+"_ID"));
				_currentDog.SetName(PlayerPrefs.GetString("Dog"+_currentDogIdx+"_Name"));
				_currentDog.SetSpeed(PlayerPrefs.GetInt("Dog"+_currentDogIdx+"_Skill_Speed"));
				_currentDog.SetObey(PlayerPrefs.GetInt("Dog"+_currentDogIdx+"_Skill_Obey"));
				_currentDog.SetStealth(PlayerPrefs.GetInt("Dog"+_currentDogIdx+"_Skill_Stealth"));
				_currentDog.SetBark(PlayerPrefs.GetInt("Dog"+_currentDogIdx+"_Skill_Bark"));
				_currentDog.Setstrength(PlayerPrefs.GetInt("Dog"+_currentDogIdx+"_Skill_strength"));
			}
			else
			{
				_currentDog = GetDog(_currentDogIdx);
			}
		}
		else
		{
			_currentDog = new VAM();
		}
		
		return _currentDog;
	}

	/// <summary>
	/// Grants a dog without spending bones: it is marked owned, saved at its catalog levels and
	/// made both ready and selected before the refresh. An index outside 1 to 6 does nothing.
	/// </summary>
	public void FreeBuyDog(int dogIdx)
	{
		Dog _dog = GetDog(dogIdx);
		if(_dog!=null)
		{
			string _pref = "DogBought"+dogIdx;
			PlayerPrefs.SetInt(_pref,1);
			SaveSkills(_dog);
			PlayerPrefs.SetInt("DogReadyToPlay",dogIdx);
			// Selected too, so the refresh below keeps it the dog ready to play.
			PlayerPrefs.SetInt("DogSelected",dogIdx);
			UpdateDogButtonsState();
		}
	}

	/// <summary>
	/// Buys the viewed dog if the bones cover its cost, otherwise opens the bones shop. A missing
	/// DogSelected reads as 0, which GetDog maps to null, so nothing happens.
	/// </summary>
	public void BuyDog()
	{
		int _idxSelectedDog = PlayerPrefs.GetInt("DogSelected");

		Dog _dog = GetDog(_idxSelectedDog);
		if(_dog!=null)
		{
			if (_dog.GetCost() <= MainMenuManager.instance.bones)
			{
				// Bones are taken before ownership is recorded; the refresh below then sees the
				// dog as owned and switches the panel to its skills.
				MainMenuManager.instance.AddBones(-_dog.GetCost());
				
				string _pref = "DogBought"+_idxSelectedDog;

				PlayerPrefs.SetInt(_pref,1);
				// The new dog starts from its catalog levels; for example, EKI saves speed 3 and
				// obey 2 under Dog2_ keys.
				SaveSkills(_dog);
				PlayerPrefs.SetInt("DogReadyToPlay",_idxSelectedDog);
				UpdateDogButtonsState();
				
				// Analytics
				Analytics.CustomEvent("DOG_BOUGHT", new Dictionary<string, object>
				{
					{ "Dog", "DogId"+_dog.GetId() },
					{"Cost", _dog.GetCost() }
				});
			}
			else
			{
				OpenShopBones();
			}
		}
	}
	
	/// <summary>
	/// Keys use the dog's own id, which for each catalog class equals its GetDog index, so they
	/// line up with the DogBought and DogSelected numbering.
	/// </summary>
	public void SaveSkills(Dog _dog)
	{
		PlayerPrefs.SetInt("Dog"+_dog.GetId()+"_ID",_dog.GetId());
		PlayerPrefs.SetString("Dog"+_dog.GetId()+"_Name",_dog.GetName());
		PlayerPrefs.SetInt("Dog"+_dog.GetId()+"_Skill_Speed",_dog.GetSpeed());
		PlayerPrefs.SetInt("Dog"+_dog.GetId()+"_Skill_Obey",_dog.GetObey());
		PlayerPrefs.SetInt("Dog"+_dog.GetId()+"_Skill_Stealth",_dog.GetStealth());
		PlayerPrefs.SetInt("Dog"+_dog.GetId()+"_Skill_Bark",_dog.GetBark());
		PlayerPrefs.SetInt("Dog"+_dog.GetId()+"_Skill_strength",_dog.Getstrength());
	}
	
	/// <summary>
	/// Stores the index and refreshes; DogReadyToPlay changes in the refresh only if that dog is
	/// owned.
	/// </summary>
	public void SelectDog(int _idxSelectedDog)
	{
		PlayerPrefs.SetInt("DogSelected",_idxSelectedDog);
		UpdateDogButtonsState();
	}

	/// <summary>
	/// Builds a new catalog dog for indices 1 to 6 and returns null for any other, so callers check
	/// for null.
	/// </summary>
	public Dog GetDog(int _idx)
	{
		Dog _dog = null;
		switch (_idx)
		{
			case 1:
				_dog = new VAM();
				break;
			case 2:
				_dog = new EKI();
				break;
			case 3:
				_dog = new GIN();
				break;
			case 4:
				_dog = new BIN();
				break;
			case 5:
				_dog = new RUB();
				break;
			case 6:
				_dog = new GON();
				break;
		}
		
		return _dog;
	}
	
	/// <summary>
	/// Star i of each skill shows when i is below that skill's level: speed_int 3 with five stars
	/// shows stars 0 to 2 and hides 3 and 4. The stars follow the fields, not _dog; the dog, when
	/// given, is only saved.
	/// </summary>
	public void UpdateStars(Dog _dog)
	{
		for (int i = 0; i < speed_imgs.Length; i++)
		{
			if (i < speed_int)
			{
				speed_imgs[i].gameObject.SetActive(true);
			}
			else
			{
				speed_imgs[i].gameObject.SetActive(false);
			}
		
			if (i < obey_int)
			{
				obey_imgs[i].gameObject.SetActive(true);
			}
			else
			{
				obey_imgs[i].gameObject.SetActive(false);
			}
		
			if (i < stealth_int)
			{
				stealth_imgs[i].gameObject.SetActive(true);
			}
			else
			{
				stealth_imgs[i].gameObject.SetActive(false);
			}
		
			if (i < bark_int)
			{
				bark_imgs[i].gameObject.SetActive(true);
			}
			else
			{
				bark_imgs[i].gameObject.SetActive(false);
			}
		
			if (i < strength_int)
			{
				strength_imgs[i].gameObject.SetActive(true);
			}
			else
			{
				strength_imgs[i].gameObject.SetActive(false);
			}
		}

		// A null dog skips the save, so an AddSkill that bought nothing only redraws.
		if (_dog != null)
		{
			SaveSkills(_dog);
		}

		UpdateCostSkills();
	}

	/// <summary>
	/// Upgrades one skill named by a lowercase string; an unknown name changes nothing. When the
	/// level is below 5 and the next cost is affordable, it spends the bones and raises both the
	/// display field and the freshly loaded dog's stat. Example: speed at 2 costs GetCostSkill(3) =
	/// 40 bones and ends at 3.
	/// </summary>
	public void AddSkill(string _skill)
	{
		int CurrentLvl;
		int _newBones;
		Dog _currentDog = null;
		
		switch (_skill)
		{
			case "speed":
				CurrentLvl = this.speed_int;
				Debug.Log("CurrentLvlSpeed: "+CurrentLvl);
				// Level 5 is the cap; at the cap nothing is spent and the shop is not opened.
				if (this.speed_int < 5)
				{
					_newBones = GetCostSkill(CurrentLvl + 1);
					if (_newBones <= MainMenuManager.instance.bones)
					{
						AudioManager.Instance.PlaySound(AudioManager.ClipNames.compra);
						MainMenuManager.instance.AddBones(-_newBones);
						speed_int++;
						// The dog is reloaded from PlayerPrefs, so the increment builds on its
						// saved level and UpdateStars below saves the result.
						_currentDog = GetCurrentDogSelected();
						_currentDog.SetSpeed(_currentDog.GetSpeed()+1);
						
						// Analytics
						Analytics.CustomEvent("SKILL_UPGRADED", new Dictionary<string, object>
						{
							{ "Skill", "Speed"},
							{ "Level", "Speed"+speed_int },
							{"Cost", _newBones},
							{"DogIdx", "DogId"+_currentDog.GetId()}
						});
					}
					else
					{
						OpenShopBones();
					}
				}
				
				break;
			
			case "obey":
				CurrentLvl = this.obey_int;
				Debug.Log("CurrentLvlobey: "+CurrentLvl);
				if (this.obey_int < 5)
				{
					_newBones = GetCostSkill(CurrentLvl + 1);
					if (_newBones <= MainMenuManager.instance.bones)
					{
						AudioManager.Instance.PlaySound(AudioManager.ClipNames.compra);
						MainMenuManager.instance.AddBones(-_newBones);
						obey_int++;
						_currentDog = GetCurrentDogSelected();
						_currentDog.SetObey(_currentDog.GetObey()+1);
						
						// Analytics
						Analytics.CustomEvent("SKILL_UPGRADED", new Dictionary<string, object>
						{
							{ "Skill", "Obey"},
							{ "Level", "Obey"+obey_int },
							{"Cost", _newBones},
							{"DogIdx", "DogId"+_currentDog.GetId()}
						});
					}
					else
					{
						OpenShopBones();
					}
				}
				
				break;
			
			case "stealth":
				CurrentLvl = this.stealth_int;
				Debug.Log("CurrentLvlStealth: "+CurrentLvl);
				if (this.stealth_int < 5)
				{
					_newBones = GetCostSkill(CurrentLvl + 1);
					if (_newBones <= MainMenuManager.instance.bones)
					{
						AudioManager.Instance.PlaySound(AudioManager.ClipNames.compra);
						MainMenuManager.instance.AddBones(-_newBones);
						stealth_int++;
						_currentDog = GetCurrentDogSelected();
						_currentDog.SetStealth(_currentDog.GetStealth()+1);
						
						// Analytics
						Analytics.CustomEvent("SKILL_UPGRADED", new Dictionary<string, object>
						{
							{ "Skill", "Stealth"},
							{ "Level", "Stealth"+stealth_int },
							{"Cost", _newBones},
							{"DogIdx", "DogId"+_currentDog.GetId()}
						});
					}
					else
					{
						OpenShopBones();
					}
				}
				
				break;
			
			case "bark":
				CurrentLvl = this.bark_int;
				Debug.Log("CurrentLvlBark: "+CurrentLvl);
				if (this.bark_int < 5)
				{
					_newBones = GetCostSkill(CurrentLvl + 1);
					if (_newBones <= MainMenuManager.instance.bones)
					{
						AudioManager.Instance.PlaySound(AudioManager.ClipNames.compra);
						MainMenuManager.instance.AddBones(-_newBones);
						bark_int++;
						_currentDog = GetCurrentDogSelected();
						_currentDog.SetBark(_currentDog.GetBark()+1);
						
						// Analytics
						Analytics.CustomEvent("SKILL_UPGRADED", new Dictionary<string, object>
						{
							{ "Skill", "Bark"},
							{ "Level", "Bark"+bark_int },
							{"Cost", _newBones},
							{"DogIdx", "DogId"+_currentDog.GetId()}
						});
					}
					else
					{
						OpenShopBones();
					}
				}
				
				break;
			
			case "strength":
				CurrentLvl = this.strength_int;
				Debug.Log("CurrentLvlstrength: "+CurrentLvl);
				if (this.strength_int < 5)
				{
					_newBones = GetCostSkill(CurrentLvl + 1);
					if (_newBones <= MainMenuManager.instance.bones)
					{
						MainMenuManager.instance.AddBones(-_newBones);
						strength_int++;
						_currentDog = GetCurrentDogSelected();
						_currentDog.Setstrength(_currentDog.Getstrength()+1);
						
						// Analytics
						Analytics.CustomEvent("SKILL_UPGRADED", new Dictionary<string, object>
						{
							{ "Skill", "Strength"},
							{ "Level", "Strength"+strength_int },
							{"Cost", _newBones},
							{"DogIdx", "DogId"+_currentDog.GetId()}
						});
					}
					else
					{
						OpenShopBones();
					}
				}
				
				break;
		}
		
		// _currentDog is non-null only after a purchase, so levels are saved only then.
		UpdateStars(_currentDog);
	}
	
	/// <summary>
	/// Refusal path for both dog and skill purchases: plays the disabled sound, shows a message,
	/// logs the event and activates the bones shop.
	/// </summary>
	private void OpenShopBones()
	{
		AudioManager.Instance.PlaySound(AudioManager.ClipNames.disabled);
		MainMenuManager.instance.ShowMessage("Do you need some bones?","You need bones to buy a dog or improve a Skill");
		
		// Analytics
		Analytics.CustomEvent("SHOP_OPENED", new Dictionary<string, object>
		{
			{ "LastScreen", "DogShop" }, {"Action", "UpdateStrength"}
		});
		
		shopBones.SetActive(true);
	}

	/// <summary>
	/// Covers each skill in button order 0 to 4. A level of 5 or more hides the price and disables
	/// that button, and a lower level shows the next level's price. Buttons are never re-enabled
	/// here; EnableAddSkillButtons does that.
	/// </summary>
	public void UpdateCostSkills()
	{
		if (speed_int >= 5)
		{
			speedBone_img.gameObject.SetActive(false);
			speedCost_txt.gameObject.SetActive(false);
			DisableSkillButton(0);
		}
		else
		{
			speedBone_img.gameObject.SetActive(true);
			speedCost_txt.gameObject.SetActive(true);
			speedCost_txt.text = GetCostSkill(speed_int + 1).ToString();
		}

		if (obey_int >= 5)
		{
			obeyBone_img.gameObject.SetActive(false);
			obeyCost_txt.gameObject.SetActive(false);
			DisableSkillButton(1);
		}
		else
		{
			obeyBone_img.gameObject.SetActive(true);
			obeyCost_txt.gameObject.SetActive(true);
			obeyCost_txt.text = GetCostSkill(obey_int + 1).ToString();
		}

		if (stealth_int >= 5)
		{
			stealthBone_img.gameObject.SetActive(false);
			stealthCost_txt.gameObject.SetActive(false);
			DisableSkillButton(2);
		}
		else
		{
			stealthBone_img.gameObject.SetActive(true);
			stealthCost_txt.gameObject.SetActive(true);
			stealthCost_txt.text = GetCostSkill(stealth_int + 1).ToString();
		}

		if (bark_int >= 5)
		{
			barkBone_img.gameObject.SetActive(false);
			barkCost_txt.gameObject.SetActive(false);
			DisableSkillButton(3);
		}
		else
		{
			barkBone_img.gameObject.SetActive(true);
			barkCost_txt.gameObject.SetActive(true);
			barkCost_txt.text = GetCostSkill(bark_int + 1).ToString();
		}

		if (strength_int >= 5)
		{
			strengthBone_img.gameObject.SetActive(false);
			strengthCost_txt.gameObject.SetActive(false);
			DisableSkillButton(4);
		}
		else
		{
			strengthBone_img.gameObject.SetActive(true);
			strengthCost_txt.gameObject.SetActive(true);
			strengthCost_txt.text = GetCostSkill(strength_int + 1).ToString();
		}
	}

	public int GetCostSkill(int _level)
	{
		// Equals 15 × level − 5: level 1 costs 10, 2 costs 25, 3 costs 40, 4 costs 55 and 5 costs
		// 70. Callers always pass the current level plus one.
		return _level * 10 + (_level - 1) * 5;
	}
	
	/// <summary>
	/// UpdateDogButtonsState calls this before prices are refreshed, so maxed skills can be turned
	/// off afterwards.
	/// </summary>
	public void EnableAddSkillButtons(bool _enable)
	{
		for (int i = 0; i < addSkills_btn.Length; i++)
		{
			addSkills_btn[i].interactable = _enable;
		}
	}

	void DisableSkillButton(int _idx)
	{
		// The index must be within addSkills_btn.
		addSkills_btn[_idx].interactable = false;
	}
}

/// <summary>
/// Stat holder. The constructor zeroes levels and cost but leaves id at 0 and name null until set;
/// GetCurrentDogSelected fills them from saved keys through the setters.
/// </summary>
public class Dog
{
	protected int speed;
	protected int obey;
	protected int id;
	protected string name;
	protected int cost;
	protected int stealth;
	protected int bark;
	protected int strength;

	public Dog()
	{
		this.speed = 0;
		this.obey = 0;
		this.cost = 0;
		this.stealth = 0;
		this.bark = 0;
		this.strength = 0;
	}

	public int GetSpeed()
	{
		return speed;
	}
	public int GetObey()
	{
		return obey;
	}
	public int GetId()
	{
		return id;
	}
	public string GetName()
	{
		return name;
	}
	public int GetCost()
	{
		return cost;
	}
	public int GetStealth()
	{
		return stealth;
	}
	public int GetBark()
	{
		return bark;
	}
	public int Getstrength()
	{
		return strength;
	}

	public void SetSpeed(int _speed)
	{
		this.speed = _speed;
	}
	public void SetObey(int _obey)
	{
		this.obey = _obey;
	}
	public void SetId(int _id)
	{
		this.id = _id;
	}
	public void SetName(string _name)
	{
		this.name = _name;
	}
	public void SetCost(int _cost)
	{
		this.cost = _cost;
	}
	public void SetStealth(int _stealth)
	{
		this.stealth = _stealth;
	}
	public void SetBark(int _bark)
	{
		this.bark = _bark;
	}
	public void Setstrength(int _strength)
	{
		this.strength = _strength;
	}
}

/// <summary>
/// Catalog dog 1, the starting dog: it costs 0 and HasBoughtDog treats it as owned.
/// </summary>
public class VAM : Dog
{
	public VAM()
	{
		this.id = 1;
		this.name = "German Shepherd";
		this.speed = 2;
		this.obey = 1;
		this.stealth = 0;
		this.bark = 0;
		this.strength = 0;
		this.cost = 0;
	}
}

/// <summary>
/// Catalog dog 2. It and the next four subclasses cost 599 bones and carry fixed starting levels
/// that SaveSkills writes when the dog is gained.
/// </summary>
public class EKI : Dog
{
	public EKI()
	{
		this.id = 2;
		this.name = "Border Collie";
		this.speed = 3;
		this.obey = 2;
		this.stealth = 2;
		this.bark = 2;
		this.strength = 2;
		this.cost = 599;
	}
}

/// <summary>
/// Catalog dog 3; its id must stay 3 so its saved keys match the index GetDog and DogBought use.
/// </summary>
public class GIN : Dog
{
	public GIN()
	{
		this.id = 3;
		this.name = "Boxer";
		this.speed = 3;
		this.obey = 2;
		this.stealth = 1;
		this.bark = 2;
		this.strength = 3;
		this.cost = 599;
	}
}

public class BIN : Dog
{
	public BIN()
	{
		this.id = 4;
		this.name = "Dalmatian";
		this.speed = 3;
		this.obey = 1;
		this.bark = 2;
		this.stealth = 3;
		this.strength = 1;
		this.cost = 599;
	}
}

/// <summary>
/// Catalog dog 5 starts with strength at the cap of 5, so UpdateCostSkills hides that price and
/// disables the strength button at once.
/// </summary>
public class RUB : Dog
{
	public RUB()
	{
		this.id = 5;
		this.name = "Dane";
		this.speed = 1;
		this.obey = 1;
		this.stealth = 0;
		this.bark = 4;
		this.strength = 5;
		this.cost = 599;
	}
}

/// <summary>
/// Catalog dog 6, the last index the unlock scan and GetDog cover.
/// </summary>
public class GON : Dog
{
	public GON()
	{
		this.id = 6;
		this.name = "Doberman";
		this.speed = 4;
		this.obey = 2;
		this.stealth = 2;
		this.bark = 2;
		this.strength = 1;
		this.cost = 599;
	}
}
