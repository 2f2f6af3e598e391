/*
 * Hub for the shared battle HUD, holding optional references to sub-panels and texts for the
 * player and, where present, the opponent. Init must run first. It takes both Battle objects from
 * the BattleController, initializes each assigned panel with its side, then fills the resource
 * texts through InitRes. The On... methods then forward each value change to that side's panels
 * and texts. Every reference is null-checked, so a prefab may leave any of them unassigned.
 */
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;

public class BattleCommonUI : MonoBehaviour
{
    public BattleMapLimitNode BattleMapLimitNode;
    public BattleWavePlate BattleWavePlate;
    public BattlePauseSpeed BattlePauseSpeed;
    public BattleUnitSkill BattleUnitSkill;
    public BattleUnitSkill OpponentBattleUnitSkill;
    public PropBattle PropBattle;
    public PropBattle OpponentPropBattle;
    public BattlePvpPlayer BattlePvpPlayer;
    public BattlePvpPlayer OpponentBattlePvpPlayer;
    public Text GoldText;
    public Text MovePointText;
    public Text LifeText;
    public Text OpponentGoldText;
    public Text OpponentMovePointText;
    public Text OpponentLifeText;
    public GameObject TipsNoMP;

    //战斗波数信息
    public BattleWaveInfo BattleWaveInfo;

    BattleController battleController;
    Battle battle;
    Battle opponentBattle;

    /// <summary>
    /// Sets every serialized reference to null, after which Init and the event methods skip each
    /// panel; the stored controller and battles are untouched.
    /// </summary>
    public void Reset()
    {
        BattleMapLimitNode = null;
        BattleWavePlate = null;
        BattlePauseSpeed = null;
        BattleUnitSkill = null;
        OpponentBattleUnitSkill = null;
        PropBattle = null;
        OpponentPropBattle = null;
        BattlePvpPlayer = null;
        OpponentBattlePvpPlayer = null;
        GoldText = null;
        MovePointText = null;
        LifeText = null;
        OpponentGoldText = null;
        OpponentMovePointText = null;
        OpponentLifeText = null;
        TipsNoMP = null;
        BattleWaveInfo = null;
    }

    /// <summary>
    /// Player-side panels receive battle and opponent panels receive opponentBattle; the skill and
    /// prop panels also get the controller.
    /// </summary>
    public void Init(BattleController battleController)
    {
        this.battleController = battleController;
        this.battle = battleController.battle;
        this.opponentBattle = battleController.opponentBattle;

        if (BattleMapLimitNode != null)
        {
            BattleMapLimitNode.Init(battle.MapLimit);
        }

        if (BattleUnitSkill != null)
        {
            BattleUnitSkill.Init(battleController, battleController.battle);
        }

        if (OpponentBattleUnitSkill != null)
        {
            OpponentBattleUnitSkill.Init(battleController, battleController.opponentBattle);
        }

        if (BattlePauseSpeed != null)
        {
            BattlePauseSpeed.Init(battleController);
        }

        if (BattleWavePlate != null)
        {
            BattleWavePlate.Init(battleController);
        }

        if (BattlePvpPlayer != null)
        {
            BattlePvpPlayer.Init(battle);
        }

        if (OpponentBattlePvpPlayer != null)
        {
            OpponentBattlePvpPlayer.Init(opponentBattle);
        }

        if (PropBattle != null)
        {
            PropBattle.Init(battleController, battle);
        }

        if (OpponentPropBattle != null)
        {
            OpponentPropBattle.Init(battleController, opponentBattle);
        }

        //本局战斗属性
        if (BattleWaveInfo != null)
        {
            BattleWaveInfo.Init(battle, battle.SpawnManager);
        }

        // InitRes runs last because it reads gold, move points and life from the battles stored
        // just above.
        InitRes();
    }

    public void OnWavePreStart(int wave)
    {
        if (BattleWavePlate != null)
        {
            BattleWavePlate.OnWavePreStart(wave);
        }
    }

    public void OnWaveStart(int wave)
    {
        if (BattleWavePlate != null)
        {
            BattleWavePlate.OnWaveStart(wave);
        }
    }

    public void OnResume()
    {
        if (BattlePauseSpeed != null)
        {
            BattlePauseSpeed.OnResume();
        }
    }

    /// <summary>
    /// Move points are held in tenths and shown divided by 10, e.g. 25 shows as "2.5". Life is
    /// shown as "life/max", and the no-move-point tip always starts hidden.
    /// </summary>
    public void InitRes()
    {
        if (GoldText != null)
            GoldText.text = battle.Gold.ToString();

        if (MovePointText != null)
        {
            MovePointText.text = (battle.Hero.Prop.MovePoint / 10f).ToString();
        }

        if (LifeText != null)
            LifeText.text = string.Format("{0}/{1}", battle.Hero.Prop.Life, battle.Hero.Prop.MaxLife);

        if (OpponentGoldText != null)
        {
            OpponentGoldText.text = opponentBattle.Gold.ToString();
        }

        if (OpponentMovePointText != null)
        {
            OpponentMovePointText.text = (opponentBattle.Hero.Prop.MovePoint / 10f).ToString();
        }

        if (OpponentLifeText != null)
            OpponentLifeText.text = string.Format("{0}/{1}", opponentBattle.Hero.Prop.Life, opponentBattle.Hero.Prop.MaxLife);

        if (TipsNoMP != null) {
            TipsNoMP.SetActive(false);
        }
    }

    /// <summary>
    /// Gold arrives as Fix64; the skill panel receives that raw value, and the text shows it cast
    /// to int.
    /// </summary>
    public void OnGoldChanged(Fix64 gold)
    {
        if (BattleUnitSkill != null)
        {
            BattleUnitSkill.OnGoldChanged(gold);
        }

        if (GoldText != null)
            GoldText.text = ((int)gold).ToString();
    }

    public void OnOpponentGoldChanged(Fix64 gold)
    {
        if (OpponentBattleUnitSkill != null)
        {
            OpponentBattleUnitSkill.OnGoldChanged(gold);
        }

        if (OpponentGoldText != null)
            OpponentGoldText.text = ((int)gold).ToString();
    }

    /// <summary>
    /// A life change updates both the player card's HP display and the "life/max" text.
    /// </summary>
    public void OnHeroLifeChange(int life, int maxLife)
    {
        if (BattlePvpPlayer != null)
        {
            BattlePvpPlayer.RefreshHP(life, maxLife);
        }
        if (LifeText != null)
            LifeText.text = string.Format("{0}/{1}", life, maxLife);
    }

    public void OnOpponentHeroLifeChange(int life, int maxLife)
    {
        if (OpponentBattlePvpPlayer != null)
        {
            OpponentBattlePvpPlayer.RefreshHP(life, maxLife);
        }
        if (OpponentLifeText != null)
            OpponentLifeText.text = string.Format("{0}/{1}", life, maxLife);
    }

    public void OnMovePointChanged(int movePoint)
    {
        if (MovePointText != null)
        {
            MovePointText.text = (movePoint / 10f).ToString();
        }

        // The tip appears only when move points are zero or below and the map reports a temporary
        // move through HasTempMove; the opponent side has no such tip.
        bool noMovePoint = movePoint <= 0;

        if (TipsNoMP != null)
        {
            TipsNoMP.SetActive((noMovePoint && battle.Map.HasTempMove()));
        }
    }

    public void OnOpponentMovePointChanged(int movePoint)
    {
        if (OpponentMovePointText != null)
        {
            OpponentMovePointText.text = (movePoint / 10f).ToString();
        }
    }

    /// <summary>
    /// Clears the selected unit toggle in the player's skill panel when a skill drag ends.
    /// </summary>
    public void EndDragUnitSkill()
    {
        if (BattleUnitSkill != null)
            BattleUnitSkill.ClearUnitToggle();
    }
}
