/*
 * Drives a hero detail panel with sections for basic info and experience, attributes and skills,
 * talent (feature) point assignment, wake stars and experience books. Open reads a hero id and an
 * optional BattleConfig from Contexts. Init then loads the definition and takes the hero model
 * either from HeroSystem or from that config, and each Init* method fills one section in turn.
 * Talent points are staged in the hero's m_features_pre dictionary while m_assigning is set: Add
 * and Del edit that staging, Restore clears it and Save hands it to HeroSystem.AssignPoint. The
 * can_* flags set by RefreshButtons and CheckFeature gate the button handlers, so those refreshes
 * follow every change to the staging or to the hero.
 */
using System.Collections.Generic;
using DG.Tweening;
using table;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel controller whose hero-dependent state is rebuilt on every Open, while listeners, the
/// feature stage clones and the book icons are created once and reused across heroes.
/// </summary>
public class InfoHeroController : UIController
{

#region ui_bind_variable

public Button m_button_back;
public Image m_image_toggle_1;
public Image m_image_toggle_2;
public Toggle m_toggle_att;
public Toggle m_toggle_feature;
public GameObject m_obj_feature_tips;
public Transform m_tf_icon_root;
public Image m_image_hero_icon;
public Text m_text_name;
public Text m_text_label;
public Text m_text_level;
public GameObject m_obj_locked;
public Slider m_slider_exp;
public Text m_text_exp;
public Button m_button_exp_book;
public Text m_text_exp_tips;
public Button m_button_wake;
public Text m_text_hero_desc;
public GameObject m_obj_att;
public Text m_text_att_hp;
public Text m_text_att_attack;
public Text m_text_att_reload;
public Text m_text_att_range;
public Text m_text_att_target;
public Text m_text_att_power;
public Text m_text_att_recovery;
public List<CommonIcon> m_icon_skills;
public List<GameObject> m_obj_skills_lock;
public List<Text> m_skills_tips;
public GameObject m_obj_feature;
public Text m_text_level_feature;
public Button m_button_reset;
public Image m_image_reset_type;
public Text m_image_reset_cost;
public Text m_text_usable_value;
public HeroListFeatureStage m_feature_stage;
public GameObject m_obj_feature_function_root;
public Button m_button_feature_back;
public Image m_image_choise_feature;
public Text m_text_choise_name;
public Text m_text_choise_info;
public Text m_text_choise_point;
public Text m_text_feature_tips;
public Button m_button_point_del;
public Button m_button_point_add;
public Button m_button_restore;
public Button m_button_save;
public GameObject m_obj_wake;
public Button m_button_wake_back;
public GameObject m_obj_exp;
public HeroListBookIcon m_book_icon;
public Button m_button_close_exp;
public Animation m_anim_hero;
public Image m_image_anim_hero_icon;

#endregion

	private int m_hero_id;
	/// <summary>
	/// Non-null when Open received a second context; the hero model is then taken from its m_heroes
	/// table and treated as not owned, so no editing controls appear.
	/// </summary>
	private BattleConfig m_battle_config;
	private HeroDefine m_define;
	/// <summary>
	/// True only for a hero found in HeroSystem without a battle config; it decides whether point
	/// buttons, lock tips and the exp slider are shown.
	/// </summary>
	private bool m_has_hero;
	private HeroModel m_hero;
	private int m_hero_level;
	/// <summary>
	/// Indexed 0 to 2 by the star loops, so at least three entries must be assigned.
	/// </summary>
	public List<InfoHeroStarIcon> m_star_icons = new List<InfoHeroStarIcon>();
	public List<InfoHeroWakeIcon> m_wake_icons = new List<InfoHeroWakeIcon>();
	private int m_hero_star;
	private GameObject m_model;
	private UISpawnPool m_pool;
	private List<HeroListFeatureStage> m_feature_stages = new List<HeroListFeatureStage>();
	private Image m_image_del;
	private Image m_image_del_icon;
	private bool can_del = false;
	private Image m_image_add;
	private Image m_image_add_icon;
	private bool can_add = false;
	private Image m_image_reset;
	private bool can_reset = false;
	private Image m_image_restore;
	private bool can_restore = false;
	private Image m_image_save;
	private bool can_save = false;
	/// <summary>
	/// Id of the hero the feature stages were last built for; InitFeature rebuilds the icons only
	/// when this differs from the current definition id.
	/// </summary>
	private int m_feature_hero_id;
	/// <summary>
	/// True while talent points are staged but not saved; it drives the restore, save and reset
	/// availability in RefreshButtons.
	/// </summary>
	private bool m_assigning;
	/// <summary>
	/// PointMax minus assigned minus staged points; it may drop below zero, in which case the text
	/// shows 0 and adding is blocked.
	/// </summary>
	private int m_usable_point = 0;
	/// <summary>
	/// Maps feature id to its icon across all stages; CheckFeature and the point handlers index it
	/// directly, so the selected feature must have an icon here.
	/// </summary>
	private Dictionary<int, HeroListFeatureIcon> m_feature_icons = new Dictionary<int, HeroListFeatureIcon>();
	private HeroFeatureDefine m_choise_feature;
	/// <summary>
	/// Id of the icon currently highlighted; CheckFeature checks ContainsKey before clearing it, so
	/// the starting value needs no matching icon.
	/// </summary>
	private int m_before_choised_id = 0;
	/// <summary>
	/// Created on the first InitExp call; later calls only refresh the existing icons.
	/// </summary>
	private List<HeroListBookIcon> m_book_icons;

	#region Overried

	/// <summary>
	/// Binds every listener once; Open may run many times afterwards without adding duplicate
	/// handlers.
	/// </summary>
	void Awake()
	{
		m_button_back.onClick.AddListener(OnclickBack);
		m_toggle_att.onValueChanged.AddListener(OnToggleAtt);
		m_toggle_feature.onValueChanged.AddListener(OnToggleFeatue);
		m_obj_feature_tips.SetActive(false);
		// The exp and wake panels share space, so opening one always hides the other.
		m_button_exp_book.onClick.AddListener(() =>
			{
				m_obj_exp.SetActive(true);
				m_obj_wake.SetActive(false);
			});

		m_feature_stage.gameObject.SetActive(false);
		m_button_feature_back.onClick.AddListener(OnclickFeatureBack);
		m_button_point_del.onClick.AddListener(OnclickFeatureDel);
		m_button_point_add.onClick.AddListener(OnclickFeatureAdd);
		m_button_reset.onClick.AddListener(OnclickFeatureReset);
		m_button_restore.onClick.AddListener(OnclickFeatrureRestore);
		m_button_save.onClick.AddListener(OnclickFeatureSave);
		m_button_wake.onClick.AddListener(() =>
			{
				m_obj_wake.SetActive(true);
				m_obj_exp.SetActive(false);
			});
		m_button_wake_back.onClick.AddListener(() =>
			{
				m_obj_wake.SetActive(false);
			});
		ResManager.Instance.CleanedAllBundle += OnCleanBundle;

		// The config call returns the reset item id and count boxed as long; a different boxed
		// type would make these casts throw InvalidCastException.
		object[] values = LuaManager.Instance.ConfigCall("ResetFeature");
		long itemId = (long)values[0];
		long itemCount = (long)values[1];
		m_image_reset_type.sprite = UIManager.GetSprite(ResManager.Config.GetItemByid((int)itemId).Icon);
		m_image_reset_cost.text = itemCount + string.Empty;
		m_image_del = m_button_point_del.GetComponent<Image>();
		// The add and del buttons must each have a child named "Image", whose graphic is grayed
		// together with the button.
		m_image_del_icon = m_image_del.transform.FindChild("Image").GetComponent<Image>();
		m_image_add = m_button_point_add.GetComponent<Image>();
		m_image_add_icon = m_image_add.transform.FindChild("Image").GetComponent<Image>();
		m_image_reset = m_button_reset.GetComponent<Image>();
		m_image_restore = m_button_restore.GetComponent<Image>();
		m_image_save = m_button_save.GetComponent<Image>();

		m_button_close_exp.onClick.AddListener(OnclickCloseExp);
		m_book_icon.gameObject.SetActive(false);
	}

	/// <summary>
	/// Contexts[0] must be a boxed int hero id. The Init* calls depend on Init having set m_define,
	/// m_hero, level and star first.
	/// </summary>
	public override void Open()
	{
		base.Open();
		m_hero_id = (int)Contexts[0];

		if (Contexts.Length > 1)
		{
			m_battle_config = (BattleConfig)Contexts[1];
		} else
		{
			m_battle_config = null;
		}

		Init();
		InitBasic();
		InitAttribute();
		InitFeature();
		InitWake();
		InitExp();

		// Toggle only raises onValueChanged when the value changes, so if the attribute toggle was
		// already on, OnToggleAtt is not called here.
		m_toggle_att.isOn = true;
	}

	/// <summary>
	/// Resolves the hero state. A hero not owned and not from a battle config gets level 1 and star
	/// 0, so its attributes and descriptions are shown at base values.
	/// </summary>
	private void Init()
	{
		m_define = ResManager.Config.GetHeroByid(m_hero_id);

		if (m_battle_config == null)
		{

			m_hero = HeroSystem.Instance.GetHero(m_hero_id);
			m_has_hero = m_hero != null;

			m_hero_level = m_hero == null ? 1 : m_hero.m_level;
			m_hero_star = m_hero == null ? 0 : m_hero.m_star;

		} else
		{

			m_hero = m_battle_config.m_heroes[m_hero_id];
			// A battle-config hero is marked not owned even though the model exists, which hides
			// the exp slider and the point editing buttons.
			m_has_hero = false;

			m_hero_level = m_hero.m_level;
			m_hero_star = m_hero.m_star;
		}
			
		// The portrait sprite name is "3d_g" followed by the id, e.g. hero 5 loads "3d_g5".
		m_image_hero_icon.sprite = UIManager.GetSprite("3d_g" + m_hero_id);
		m_image_toggle_1.sprite = UIManager.GetSprite(m_define.Icon);
		m_image_toggle_2.sprite = UIManager.GetSprite(m_define.Icon);
		for (int i = 0; i < 3; i++)
		{
			m_star_icons[i].m_image_icon.sprite = UIManager.GetSprite(m_define.Icon);
		}
		UpdateFeatureTips();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnClickEscape()
	{
		OnclickBack();
	}

	#endregion

	/// <summary>
	/// With staged points pending, a two-button dialog asks first: ok saves then closes, cancel
	/// restores then closes. can_restore and can_save both mirror m_assigning, so the chosen
	/// handler passes its guard.
	/// </summary>
	private void OnclickBack()
	{
		if (can_save)
		{
			var data = new XTable();
			data["type"] = 1;
			data["info"] = "UH_Tips_Quit";
			data["ok"] = new System.Action(() =>
				{
					OnclickFeatureSave();
					UIManager.Close(this);
				});
			data["cancel"] = new System.Action(() =>
				{
					OnclickFeatrureRestore();
					UIManager.Close(this);
				});
			UIManager.Open(UIPanel.WinTwoButton, data);
		} else
		{
			UIManager.Close(this);
		}
	}

	private void OnToggleAtt(bool value)
	{
		m_obj_att.SetActive(value);
		m_obj_wake.SetActive(false);
		m_obj_exp.SetActive(false);
	}

	/// <summary>
	/// Reapplies CheckFeature when a feature is still selected, so its tips and button states are
	/// current after other sections change the hero.
	/// </summary>
	private void OnToggleFeatue(bool value)
	{
		m_obj_feature.SetActive(value);
		m_obj_wake.SetActive(false);
		m_obj_exp.SetActive(false);
		if (m_choise_feature != null)
		{
			CheckFeature(m_choise_feature);
		}
	}

	#region BasicInfo

	private void InitBasic()
	{
		m_text_name.text = Zalsatra.UILocalize.Get(m_define.Name);
		m_text_label.text = Zalsatra.UILocalize.Get(m_define.Label);
		m_text_hero_desc.text = Zalsatra.UILocalize.Get(m_define.Desc);

		OnclickCloseExp();
		UpdateBasic();
	}

	/// <summary>
	/// Has three display modes: battle config (level and filled stars, no slider), not owned
	/// (locked mark, empty stars) and owned (exp slider and wake progress).
	/// </summary>
	private void UpdateBasic()
	{
		if (m_battle_config != null)
		{
			m_text_level.text = Zalsatra.UILocalize.Get("Tech_U_level", m_hero_level);
			m_text_level_feature.text = Zalsatra.UILocalize.Get("Tech_U_level", m_hero_level);
			m_slider_exp.gameObject.SetActive(false);
			m_obj_locked.gameObject.SetActive(false);
			for (int i = 0; i < 3; i++)
			{
				// Stars fill up to the star count, e.g. star 2 fills icons 0 and 1 and leaves icon
				// 2 empty.
				m_star_icons[i].m_image_star.fillAmount = m_hero_star >= i + 1 ? 1 : 0;
				m_star_icons[i].SetHidden();
			}
		} else if (!m_has_hero)
		{
			m_text_level.text = Zalsatra.UILocalize.Get("Tech_U_level", m_hero_level);
			m_text_level_feature.text = Zalsatra.UILocalize.Get("Tech_U_level", m_hero_level);
			m_slider_exp.gameObject.SetActive(false);
			m_obj_locked.gameObject.SetActive(true);
			for (int i = 0; i < 3; i++)
			{
				m_star_icons[i].m_image_star.fillAmount = 0;
				m_star_icons[i].SetHidden();
			}
		} else
		{
			m_slider_exp.gameObject.SetActive(true);
			m_obj_locked.gameObject.SetActive(false);

			// At max level the exp tip is hidden. Below it, a tip with the required player level
			// shows only when HeroSystem refuses more exp.
			if (m_hero_level >= m_define.LevelMax)
			{
				m_text_exp_tips.transform.parent.gameObject.SetActive(false);
			} else if (!HeroSystem.Instance.HeroCanAddExp(m_hero_id))
			{
				m_text_exp_tips.transform.parent.gameObject.SetActive(true);
				m_text_exp_tips.text = Zalsatra.UILocalize.Get("UH_Need_Age", m_define.GetPlayerLevel(m_hero_level + 1));
			} else
			{
				m_text_exp_tips.transform.parent.gameObject.SetActive(false);
			}
			if (m_hero_level >= m_define.LevelMax)
			{
				m_text_exp.text = Zalsatra.UILocalize.Get("UH_Level_Cap");
				m_slider_exp.value = 1;
			} else
			{
				m_text_exp.text = m_hero.m_exp + "/" + m_define.GetUpgradeExpByLevel(m_hero_level);
				// Slider shows progress toward the next level, e.g. 30 of 120 exp gives text
				// "30/120" and value 0.25.
				m_slider_exp.value = (float)m_hero.m_exp / (float)m_define.GetUpgradeExpByLevel(m_hero_level);
			}

			m_text_level.text = Zalsatra.UILocalize.Get("Tech_U_level", m_hero_level);
			m_text_level_feature.text = Zalsatra.UILocalize.Get("Tech_U_level", m_hero_level);
			// Star count at or beyond the number of wake entries means fully awakened, so all
			// three stars are full and show no counter.
			if (m_hero_star >= ResManager.Config._herowake_star[m_hero_id].Count)
			{
				for (int i = 0; i < 3; i++)
				{
					m_star_icons[i].m_image_star.fillAmount = 1;
					m_star_icons[i].SetHidden();
				}
			} else
			{
				HeroWakeDefine next = ResManager.Config.GetHeroWakeNext(m_hero_id, m_hero_star);
				// The next star's fill is items held over items needed, e.g. holding 15 of 30 at
				// star 1 gives icon 1 a fill of 0.5 and text "15/30". fillAmount clamps to 1 when
				// more are held.
				float f = (float)ItemSystem.Instance.GetItemCount(next.CostItemId) / (float)next.CostItemCount;
				for (int i = 0; i < 3; i++)
				{
					if (m_hero_star == i)
					{
						m_star_icons[i].m_image_star.fillAmount = f;
						m_star_icons[i].SetShow();
						m_star_icons[i].m_text_value.text = ItemSystem.Instance.GetItemCount(next.CostItemId) + "/" + next.CostItemCount;
					} else if (m_hero_star > i)
					{
						m_star_icons[i].m_image_star.fillAmount = 1;
						m_star_icons[i].SetHidden();
					} else
					{
						m_star_icons[i].m_image_star.fillAmount = 0;
						m_star_icons[i].SetHidden();
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the attribute texts from the definition at the current level and star, then the skill
	/// slots. Without a normal attack skill, reload, range and target fall back to zero or empty
	/// text.
	/// </summary>
	private void InitAttribute()
	{
		ActiveSkillDefine attack = ResManager.Config.GetActiveSkillByid(m_define.NormalAttack);

		m_text_att_hp.text = m_define.GeLifeByLevel(m_hero_level, m_hero_star) + string.Empty;
		m_text_att_attack.text = m_define.GetAttackMinByLevel(m_hero_level, m_hero_star) + "~" + m_define.GetAttackMaxByLevel(m_hero_level, m_hero_star);
		if (attack != null)
		{
			m_text_att_reload.text = Zalsatra.UILocalize.Get(Common.GetAttackSpeedTextKey(attack.cd));
			// R1 is divided by 200 and truncated to two decimals, e.g. "350" gives 1.75 and "333"
			// gives 1.66.
			m_text_att_range.text = ((int)(int.Parse(attack.TargetArgs.R1) / 200.0f * 100) / 100.0f) + string.Empty + Zalsatra.UILocalize.Get("Grid");
			// The except list is checked before the tag list, so a tag 22 in both selects key 1.
			if (attack.TargetArgs.ExceptTagsList.Contains(22))
			{
				m_text_att_target.text = Zalsatra.UILocalize.Get(Common.GetHeroAirKey(1));
			} else if (attack.TargetArgs.TagsList.Contains(22))
			{
				m_text_att_target.text = Zalsatra.UILocalize.Get(Common.GetHeroAirKey(2));
			} else
			{
				m_text_att_target.text = Zalsatra.UILocalize.Get(Common.GetHeroAirKey(0));
			}
		} else
		{
			m_text_att_reload.text = 0 + Zalsatra.UILocalize.Get("S");
			m_text_att_range.text = 0 + string.Empty;
			m_text_att_target.text = string.Empty;
		}
		// Move point and recovery are shown divided by ten, e.g. 35 displays as 3.5.
		m_text_att_power.text = (m_define.MovePoint / 10.0f) + string.Empty;
		m_text_att_recovery.text = (m_define.MovePointRecover / 10.0f) + string.Empty;

		//Skill
		InitSkill();
	}

	/// <summary>
	/// Slot 0 is always shown; slots 1 and 2 appear only when ActiveSkill has more than one or two
	/// entries.
	/// </summary>
	private void InitSkill()
	{
		InitSkill(0, true);
		InitSkill(1, m_define.ActiveSkill.Count > 1);
		InitSkill(2, m_define.ActiveSkill.Count > 2);
	}

	/// <summary>
	/// Lock and tip are cleared first because the slot objects are reused between heroes. Unlocked
	/// skills show the description at the hero's level in color; locked ones show the level 1
	/// description grayed, plus, for owned heroes, a tip naming the unlocking feature.
	/// </summary>
	private void InitSkill(int index, bool has)
	{
		m_obj_skills_lock[index].SetActive(false);
		m_skills_tips[index].text = string.Empty;
		if (has)
		{
			m_icon_skills[index].gameObject.SetActive(true);
			ActiveSkillDefine skill = ResManager.Config.GetActiveSkillByid(m_define.ActiveSkill[index]);
			if (m_hero != null && m_hero.Skills_Unlock[index])
			{
				m_icon_skills[index].Init(skill.Icon, Zalsatra.UILocalize.Get(skill.Name), ResManager.Config.GetActiveSkillDesc(skill.id, m_hero_level));
				UIManager.GrayBack(m_icon_skills[index].m_image_icon);
			} else
			{
				m_icon_skills[index].Init(skill.Icon, Zalsatra.UILocalize.Get(skill.Name), ResManager.Config.GetActiveSkillDesc(skill.id, 1));
				UIManager.GrayTo(m_icon_skills[index].m_image_icon);
				if (m_has_hero)
				{
					m_obj_skills_lock[index].SetActive(true);
					m_skills_tips[index].text = Zalsatra.UILocalize.Get("UH_Unlock_Talent", Zalsatra.UILocalize.Get(ResManager.Config.GetHeroFeatureByid(m_hero.Skills_Feature_ID[index]).Name));
				}
			}
		} else
		{
			m_icon_skills[index].gameObject.SetActive(false);
		}
	}

	#endregion

	#region Feature

	/// <summary>
	/// Rebuilds the stage and icon clones only when the hero changed; for the same hero it just
	/// refreshes points and states. It ends with no feature selected.
	/// </summary>
	private void InitFeature()
	{
		RefreshUsablePoint();
		if (m_feature_hero_id != m_define.id)
		{
			// Staged but unsaved points of the previously shown hero are discarded so they are not
			// carried into its next visit.
			var m = HeroSystem.Instance.GetHero(m_feature_hero_id);
			if (m != null)
			{
				m.m_features_pre.Clear();
			}
			m_feature_hero_id = m_define.id;
			m_feature_icons.Clear();
			m_assigning = false;

			UIManager.ClearChildren(m_feature_stages);

			var defines = ResManager.Config._feature_hero_stage[m_define.id];
			// Stage definitions are looked up by keys 1 through Count. Feature ids must be unique
			// across stages, since Dictionary.Add throws on a duplicate key.
			for (int i = 1; i <= defines.Count; i++)
			{
				HeroListFeatureStage stage = UIManager.CloneChildren(m_feature_stage);
				stage.gameObject.name = ("HeroListFeatureStage_" + i);
				var list = stage.Init(m_hero, defines[i]);
				m_feature_stages.Add(stage);
				foreach (var icon in list)
				{
					m_feature_icons.Add(icon.m_define.id, icon);
					if (m_hero == null)
					{
						icon.UpdateStat(FeatureIconState.Locked, m_usable_point > 0);
					} else
					{
						int ptotal = m_hero.PrePointTotal(icon.m_define.id);
						// Icon state is chosen by the first match: stage conflict, level too low
						// with points held, level too low, UnlockType 1, full points, some points,
						// none.
						if (m_hero.HasStage(icon.m_define.id) > 0)
						{
							icon.UpdateStat(FeatureIconState.SameStage, m_usable_point > 0);
						} else if (m_hero.m_level < icon.m_define.GeHeroLevelByPoint(ptotal + 1) && ptotal > 0)
						{
							icon.UpdateStat(FeatureIconState.UnlockedUnpre, m_usable_point > 0);
						} else if (m_hero.m_level < icon.m_define.GeHeroLevelByPoint(ptotal + 1))
						{
							icon.UpdateStat(FeatureIconState.Locked, m_usable_point > 0);
						} else if (icon.m_define.UnlockType == 1)
						{
							icon.UpdateStat(FeatureIconState.Default, m_usable_point > 0);
						} else if (ptotal == icon.m_define.PointMax)
						{
							icon.UpdateStat(FeatureIconState.Max, m_usable_point > 0);
						} else if (ptotal > 0)
						{
							icon.UpdateStat(FeatureIconState.UnlockedPre, m_usable_point > 0);
						} else
						{
							icon.UpdateStat(FeatureIconState.NoPoint, m_usable_point > 0);
						}
					}
				}
			}
		} else
		{
			RefreshAllFeaturePoint();
		}

		OnclickFeatureIcon(null);
		RefreshButtons();

		// Shown for any non-null hero, battle-config ones included; InitExp runs after this in
		// Open and hides the button only when there is no hero.
		if (m_hero != null)
			m_button_exp_book.gameObject.SetActive(true);
	}

	private void RefreshUsablePoint()
	{
		// Example: PointMax 10 with 6 assigned and 3 staged leaves 1 usable point.
		m_usable_point = m_hero == null ? 0 : m_hero.PointMax - m_hero.AssignedPoint - m_hero.AssignedPointPre;
		m_text_usable_value.text = Zalsatra.UILocalize.Get("TH_UI_TalentPoint", m_usable_point < 0 ? 0 : m_usable_point, Zalsatra.UILocalize.Get(m_define.Name));
	}

	/// <summary>
	/// Applies only to owned heroes. Reset needs no staging and at least one assigned point;
	/// restore and save are available exactly while staging; del is disabled whenever staging ends,
	/// while add stays with CheckFeature.
	/// </summary>
	private void RefreshButtons()
	{
		if (m_has_hero)
		{
			m_button_point_del.gameObject.SetActive(true);
			m_button_point_add.gameObject.SetActive(true);
			m_button_reset.gameObject.SetActive(true);

			if (!m_assigning && m_hero.AssignedPoint > 0)
			{
				can_reset = true;
			} else
			{
				can_reset = false;
			}
			m_button_reset.gameObject.SetActive(!m_assigning && m_hero.AssignedPoint > 0);

			if (m_assigning)
			{
				can_restore = true;
			} else
			{
				can_restore = false;
			}
			m_button_restore.transform.parent.gameObject.SetActive(m_assigning);

			if (m_assigning)
			{
				can_save = true;
			} else
			{
				can_save = false;
			}
			if (!m_assigning)
			{
				can_del = false;
				UIManager.GrayTo(m_image_del);
				UIManager.GrayTo(m_image_del_icon);
			}

		} else
		{
			m_button_point_del.gameObject.SetActive(false);
			m_button_point_add.gameObject.SetActive(false);
			m_button_reset.gameObject.SetActive(false);
			m_button_restore.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Every call passes m_choise_feature as define; with no selection it returns at once.
	/// UnlockType 1 features hide the point controls.
	/// </summary>
	private void CheckFeature(HeroFeatureDefine define)
	{
		int ptotal = 0;
		if (m_choise_feature == null)
			return ;
		if (m_hero != null)
		{
			ptotal = m_hero.PrePointTotal(m_choise_feature.id);
		}
		if (define.UnlockType != 1 && m_has_hero)
		{
			m_button_point_add.gameObject.SetActive(true);
			m_button_point_del.gameObject.SetActive(true);
			m_text_choise_point.gameObject.SetActive(true);
			m_text_feature_tips.gameObject.SetActive(true);
		} else {
			m_button_point_add.gameObject.SetActive(false);
			m_button_point_del.gameObject.SetActive(false);
			m_text_choise_point.gameObject.SetActive(false);
			m_text_feature_tips.gameObject.SetActive(false);
		}
		m_image_choise_feature.sprite = UIManager.GetSprite(define.Icon);
		m_text_choise_point.text = ptotal + "/" + define.PointMax;
		m_text_choise_name.text = Zalsatra.UILocalize.Get(define.Name);
		m_text_choise_info.text = ResManager.Config.GetHeroFeatureDesc(m_choise_feature.id, (m_hero != null ? ptotal : 1));
		if (m_hero != null)
		{
			UIManager.GrayBack(m_image_choise_feature);
			// Only staged points can be removed, so del is enabled when this feature has a staged
			// entry above zero.
			if (m_hero.m_features_pre.ContainsKey(m_choise_feature.id) && m_hero.m_features_pre[m_choise_feature.id].m_point > 0)
			{
				can_del = true;
				UIManager.GrayBack(m_image_del);
				UIManager.GrayBack(m_image_del_icon);
			} else
			{
				can_del = false;
				UIManager.GrayTo(m_image_del);
				UIManager.GrayTo(m_image_del_icon);
			}
			// Add is gated in order: stage conflict, the hero level needed for the next point, the
			// point cap, then usable points. E.g. 2 points held, level 20 needed for the third,
			// hero at 18: the tip asks for level 20 and add stays grayed.
			int stage = m_hero.HasStage(define.id);
			if (stage > 0)
			{
				m_text_feature_tips.text = Zalsatra.UILocalize.Get("TH_UI_SwichTalent", Zalsatra.UILocalize.Get(ResManager.Config.GetHeroFeatureByid(stage).Name));
				can_add = false;
				UIManager.GrayTo(m_image_add);
				UIManager.GrayTo(m_image_add_icon);
			} else if (m_hero.m_level < m_choise_feature.GeHeroLevelByPoint(ptotal + 1))
			{
				m_text_feature_tips.text = Zalsatra.UILocalize.Get("TH_UI_Need_Hero_Level", m_choise_feature.GeHeroLevelByPoint(ptotal + 1));
				can_add = false;
				UIManager.GrayTo(m_image_add);
				UIManager.GrayTo(m_image_add_icon);
			} else if (m_choise_feature.PointMax <= ptotal)
			{
				m_text_feature_tips.text = Zalsatra.UILocalize.Get("TH_UI_Level_Max");
				can_add = false;
				UIManager.GrayTo(m_image_add);
				UIManager.GrayTo(m_image_add_icon);
			} else
			{
				if (m_usable_point <= 0)
				{
					m_text_feature_tips.text = Zalsatra.UILocalize.Get("TH_UI_Need_Talent_Point");
					can_add = false;
					UIManager.GrayTo(m_image_add);
					UIManager.GrayTo(m_image_add_icon);
				} else
				{
					m_text_feature_tips.text = Zalsatra.UILocalize.Get("TH_UI_Can_Upgrade");
					can_add = true;
					UIManager.GrayBack(m_image_add);
					UIManager.GrayBack(m_image_add_icon);
				}
			}
		} else
		{
			UIManager.GrayTo(m_image_choise_feature);
			m_text_feature_tips.text = Zalsatra.UILocalize.Get("TH_UI_lock");
		}

		// Moves the highlight from the previously chosen icon to this one.
		if (m_feature_icons.ContainsKey(m_before_choised_id))
		{
			m_feature_icons[m_before_choised_id].SetChoised(false);
		}
		m_feature_icons[define.id].SetChoised(true);
		m_before_choised_id = define.id;
	}

	/// <summary>
	/// Recomputes usable points, then every icon's count and state with the same rule order as
	/// InitFeature, so staged edits show on all icons.
	/// </summary>
	private void RefreshAllFeaturePoint()
	{
		RefreshUsablePoint();
		if (m_hero != null)
		{
			foreach (var id in m_feature_icons.Keys)
			{
				HeroFeatureDefine define = ResManager.Config.GetHeroFeatureByid(id);
				var icon = m_feature_icons[id];
				int ptotal = m_hero.PrePointTotal(icon.m_define.id);
				icon.UpdatePoint(ptotal, define.PointMax);
				if (m_hero.HasStage(icon.m_define.id) > 0)
				{
					icon.UpdateStat(FeatureIconState.SameStage, m_usable_point > 0);
				} else if (m_hero.m_level < icon.m_define.GeHeroLevelByPoint(ptotal + 1) && ptotal > 0)
				{
					icon.UpdateStat(FeatureIconState.UnlockedUnpre, m_usable_point > 0);
				} else if (m_hero.m_level < icon.m_define.GeHeroLevelByPoint(ptotal + 1))
				{
					icon.UpdateStat(FeatureIconState.Locked, m_usable_point > 0);
				} else if (icon.m_define.UnlockType == 1)
				{
					icon.UpdateStat(FeatureIconState.Default, m_usable_point > 0);
				} else if (ptotal == icon.m_define.PointMax)
				{
					icon.UpdateStat(FeatureIconState.Max, m_usable_point > 0);
				} else if (ptotal > 0)
				{
					icon.UpdateStat(FeatureIconState.UnlockedPre, m_usable_point > 0);
				} else
				{
					icon.UpdateStat(FeatureIconState.NoPoint, m_usable_point > 0);
				}
			}
		}
	}

	/// <summary>
	/// Null clears the selection and hides the detail panel. Choosing the define that is already
	/// selected (same reference) does nothing.
	/// </summary>
	public void OnclickFeatureIcon(HeroFeatureDefine define)
	{
		if (define == null)
		{
			m_choise_feature = null;
			m_obj_feature_function_root.SetActive(false);
			return;
		}
		if (this.m_choise_feature != define)
		{
			m_choise_feature = define;
			m_obj_feature_function_root.SetActive(true);
			CheckFeature(m_choise_feature);
		}
	}

	private void OnclickFeatureBack()
	{
		m_obj_feature_function_root.SetActive(false);
		if (m_choise_feature != null)
		{
			m_feature_icons[m_choise_feature.id].SetChoised(false);
			m_choise_feature = null;
		}
	}

	/// <summary>
	/// Removes one staged point. CheckFeature runs before a zero entry is removed, and removing
	/// empty entries lets an empty dictionary end staging, e.g. 1 staged point becomes 0, the entry
	/// goes, m_assigning turns false.
	/// </summary>
	private void OnclickFeatureDel()
	{
		if (!can_del)
			return;
		if (m_hero.m_features_pre.ContainsKey(m_choise_feature.id) && m_hero.m_features_pre[m_choise_feature.id].m_point > 0)
		{
			m_hero.m_features_pre[m_choise_feature.id].m_point -= 1;
			RefreshUsablePoint();
			CheckFeature(m_choise_feature);
			m_feature_icons[m_choise_feature.id].UpdatePoint(m_hero.PrePointTotal(m_choise_feature.id), m_choise_feature.PointMax);
			if (m_hero.m_features_pre[m_choise_feature.id].m_point == 0)
			{
				m_hero.m_features_pre.Remove(m_choise_feature.id);
			}
		}
		if (m_hero.m_features_pre.Count == 0)
		{
			m_assigning = false;
			RefreshButtons();
		}
		RefreshAllFeaturePoint();
	}

	/// <summary>
	/// Adds one staged point, creating the entry on first use; the first add enters staging mode.
	/// RefreshUsablePoint runs before CheckFeature, so with 1 point left, the add drops it to 0 and
	/// the tip switches to needing talent points.
	/// </summary>
	private void OnclickFeatureAdd()
	{
		if (m_usable_point <= 0 || !can_add)
			return;
		if (!m_hero.m_features_pre.ContainsKey(m_choise_feature.id))
		{
			HeroFeatureModel model = new HeroFeatureModel();
			model.m_feature_id = m_choise_feature.id;
			m_hero.m_features_pre.Add(m_choise_feature.id, model);
		}
		m_hero.m_features_pre[m_choise_feature.id].m_point += 1;
		if (!m_assigning)
		{
			m_assigning = true;
			RefreshButtons();
		}
		RefreshUsablePoint();
		CheckFeature(m_choise_feature);
		m_feature_icons[m_choise_feature.id].UpdatePoint(m_hero.PrePointTotal(m_choise_feature.id), m_choise_feature.PointMax);
		RefreshAllFeaturePoint();
	}

	/// <summary>
	/// Re-reads the reset cost. With enough items a confirmation listing the cost opens and, on
	/// success, resets points and refreshes the feature view. When the items are short and the cost
	/// item id is 1, a prompt offers to close this panel and open the shop; otherwise nothing
	/// happens.
	/// </summary>
	private void OnclickFeatureReset()
	{
		if (!can_reset)
			return;
		object[] values = LuaManager.Instance.ConfigCall("ResetFeature");
		long itemId = (long)values[0];
		long itemCount = (long)values[1];
		if (ItemSystem.Instance.EnoughItem((int)itemId, (int)itemCount))
		{
			XTable data = new XTable();
			data["type"] = 3;
			data["title"] = "TH_UI_Reset_Tip";
			List<ItemModel> items = new List<ItemModel>();
			ItemModel reset_item = new ItemModel();
			reset_item.m_id = (int)itemId;
			reset_item.m_count = (int)itemCount;
			items.Add(reset_item);
			data["items"] = items;
			data["info"] = string.Empty;
			data["ok"] = new System.Action(() =>
				{
					if (HeroSystem.Instance.ResetPoint(m_hero))
					{
						RefreshAllFeaturePoint();
						RefreshButtons();
						CheckFeature(m_choise_feature);
						UpdateFeatureTips();
					}
				});
			UIManager.Open(UIPanel.WinTwoButton, data);
		} else if (itemId == 1L)
		{
			XTable data = new XTable();
			data["type"] = 1;
			data["info"] = "Common_Need_Crystal";
			data["ok"] = new System.Action(() =>
				{
					UIManager.Close(this);
					UIManager.Open(UIPanel.Shop);
				});
			UIManager.Open(UIPanel.WinTwoButton, data);
		}
	}

	/// <summary>
	/// Drops all staged points and leaves staging mode without touching the saved assignment.
	/// </summary>
	private void OnclickFeatrureRestore()
	{
		if (!can_restore)
			return;
		m_hero.m_features_pre.Clear();
		m_assigning = false;
		RefreshAllFeaturePoint();
		CheckFeature(m_choise_feature);
		RefreshButtons();
	}

	/// <summary>
	/// Commits the staged points through HeroSystem; skills are rebuilt afterwards because their
	/// lock state reads m_hero.Skills_Unlock.
	/// </summary>
	private void OnclickFeatureSave()
	{
		if (!can_save)
			return;
		HeroSystem.Instance.AssignPoint(m_hero);
		m_assigning = false;
		RefreshButtons();
		UpdateFeatureTips();
		InitSkill();
	}

	/// <summary>
	/// The tips marker shows only when the hero has DispensabilityPoint above zero.
	/// </summary>
	private void UpdateFeatureTips()
	{
		m_obj_feature_tips.SetActive(m_hero != null && m_hero.DispensabilityPoint > 0);
	}

	#endregion

	/// <summary>
	/// Releases the spawn pool when resource bundles are cleaned, so it is not used after its
	/// assets are gone.
	/// </summary>
	private void OnCleanBundle()
	{
		if (m_pool != null)
		{
			m_pool.Clear();
			m_pool = null;
		}
	}

	#region Wake


	/// <summary>
	/// Wake definitions are read by star keys 1 to 3 into icons 0 to 2; each icon gets the current
	/// star count.
	/// </summary>
	private void InitWake()
	{
		for (int i = 0; i < 3; i++)
		{
			HeroWakeDefine def = ResManager.Config._herowake_star[m_hero_id][i + 1];
			var icon = m_wake_icons[i];
			icon.Init(def, m_hero_star);
		}
	}

	#endregion

	#region lvlup item

	/// <summary>
	/// Book icons are cloned once from the item type 11 list; later calls only refresh their info.
	/// </summary>
	public void InitExp()
	{
		if (m_book_icons == null)
		{
			m_book_icons = new List<HeroListBookIcon>();
			foreach (var defien in ResManager.Config._items_types[11])
			{
				var icon = UIManager.CloneChildren<HeroListBookIcon>(m_book_icon);
				icon.Init(defien);
				m_book_icons.Add(icon);
			}
		} else
		{
			UpdateBooksInfo();
		}
		if (m_hero == null)
			m_button_exp_book.gameObject.SetActive(false);
	}

	public void UpdateBooksInfo()
	{
		foreach (var icon in m_book_icons)
		{
			icon.UpdateInfo();
		}
	}

	/// <summary>
	/// Uses one book. On success Init and UpdateBasic redraw the header, and a level gain also
	/// opens the level-up panel and refreshes attributes, points and the selected feature, since
	/// level gates feature points. The exp animation plays after every successful use.
	/// </summary>
	public void OnclickBookUse(ItemDefine define)
	{
		if (m_hero == null)
		{
			return;
		}
		var old = m_hero.m_level;
		if (HeroSystem.Instance.UseExpBook(m_hero, define.id, 1))
		{
			Init();
			UpdateBasic();
			var newv = m_hero.m_level;
			if (newv > old)
			{
				UIManager.Open(UIPanel.ShowHeroUp, m_hero.m_hero_id, old, newv);
				InitAttribute();
				RefreshUsablePoint();
				RefreshButtons();
				RefreshAllFeaturePoint();
				CheckFeature(m_choise_feature);
			}
			m_image_anim_hero_icon.sprite = UIManager.GetSprite(define.Icon);
			m_anim_hero.PlayQueued("EffectExp", QueueMode.PlayNow);
		}
	}

	private void OnclickCloseExp()
	{
		m_obj_exp.SetActive(false);
	}

	#endregion
}
