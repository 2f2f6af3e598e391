/*
 * Drives what the player sees of one battle unit: animation, facing, pooled effects, renderer
 * tint, gray and blink tweens, material swaps, selection highlight and overlay nodes. AttachEffect
 * is the central entry point. Each call passes the full desired set of effects, animation
 * replacements and overlay indices. The view compares it with what the previous call stored in
 * effests, effectAnims and overlayEffects. PlayState looks clips up through ReplaceAnim, so the
 * stored replacement map decides which clip plays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PathologicalGames;
using DG.Tweening;
using table;

public class UnitView : MonoBehaviour {
	/// <summary>
	/// Maps an animation state name to the clip that should play instead; it is replaced wholesale
	/// by each AttachEffect call.
	/// </summary>
	Dictionary<string,string> effectAnims = new Dictionary<string,string>();
	/// <summary>
	/// Overlay node path mapped to the index shown, as of the last AttachEffect call, so nodes
	/// dropped next time can be reset.
	/// </summary>
	Dictionary<string,int> overlayEffects = new Dictionary<string, int>();
	public Unit Unit;
	public AnimState State;
	public float AnimSpeed;
	protected Dir dir = Dir.Invalid;
	/// <summary>
	/// Effects attached by the previous AttachEffect call; null until the first call.
	/// </summary>
	List<KeyValuePair<AttachPos,string>> effests;
	/// <summary>
	/// Set when AttachEffect stopped the animation, so a later call without stopAnim knows to
	/// resume it.
	/// </summary>
	bool stopedAnim = false;
	/// <summary>
	/// Last gray state applied; SetGray starts a tween only when this changes.
	/// </summary>
	bool grayed = false;
    private static string TDShaderName = "TD/Diffuse";
	
	Animation anim;
	GameObject go;
	
	Transform tr;
	Transform rotate;
	Transform centerPoint;
	Transform headPoint;
	Transform footPoint;
	
	List<Renderer> upgradeRendererList = new List<Renderer>();

    Highlight highlightValue;
    /// <summary>
    /// Fetched from the battle's game camera on first use, then cached.
    /// </summary>
    Highlight highlight
    {
        get
        {
            if (highlightValue == null)
                highlightValue = Unit.battle.GameCamera.GetComponent<Highlight>();
            return highlightValue;
        }
    }
    Highlighter highlighterValue;
    Highlighter highlighter
    {
        get
        {
            if (highlighterValue == null)
                highlighterValue = gameObject.AddMissingComponent<Highlighter>();
            return highlighterValue;
        }
    }

    /// <summary>
    /// Static, so the material is loaded from Resources once and shared by every UnitView.
    /// </summary>
    static Material towerUpgradeMatValue;
    Material upgradeMat
    {
        get
        {
            if (towerUpgradeMatValue == null)
                towerUpgradeMatValue = Resources.Load<Material>("Shader/TowerUpgrade");
            return towerUpgradeMatValue;
        }
    }

    static Material towerNormalMatValue;
    Material towerNormalMat
    {
        get
        {
            if (towerNormalMatValue == null)
                towerNormalMatValue = Resources.Load<Material>("Shader/TowerNormal");
            return towerNormalMatValue;
        }
    }

    /// <summary>
    /// The node used for facing is the "Rotate" child, or "Character" if there is none. When both
    /// "Character" and "Base" exist, Character is tilted to x = 270, matching the x angle FaceToPos
    /// sets.
    /// </summary>
    void Awake () {
		go = gameObject;
		tr = transform;
		anim = GetComponentInChildren<Animation>();
		GameObject r = go.FindGameObjectInChildrenRecursively("Rotate");
		if (r == null) {
			r = go.FindGameObjectInChildrenRecursively ("Character");
		}
		if (r != null) {
			rotate = r.transform;
		}
		
		if (go.FindGameObjectInChildrenRecursively ("Character") != null && go.FindGameObjectInChildrenRecursively ("Base") != null) {
			Transform ro =go.FindGameObjectInChildrenRecursively ("Character").transform;
			ro.localEulerAngles =new Vector3(270,0,0);
		}
	}

	string ReplaceAnim(string animName) {
		// While the unit is a sheep, the replacement map is bypassed and the plain state name is
		// used.
		if (Unit.BuffManager.IsSheep == true) {
			return animName;
		}
		if (effectAnims.ContainsKey (animName)) {
			return effectAnims[animName];
		}
		return animName;
	}
	
	/// <summary>
	/// Records the state and speed even when no clip is found, so later replays of State use them.
	/// Returns true only when the resolved clip exists.
	/// </summary>
	public bool PlayState (AnimState state, float speed = 1) {
		State = state;
		AnimSpeed = speed;
		if (anim != null)
		{
			anim.enabled = true;
			string animName = state.ToString ();
			animName = ReplaceAnim(animName);

			if (anim[animName] != null) {
				anim.CrossFade (animName, 0.2f);
				anim[animName].speed = speed;
				// The check uses the replaced name. After a skill, attack or startup clip, the
				// stand clip (also replaced) is queued to play once it finishes.
				if(animName.StartsWith("skill") || animName.StartsWith("attack") || animName.StartsWith("startup")){
					anim.CrossFadeQueued (ReplaceAnim(AnimState.stand.ToString ()), 0.2f, QueueMode.CompleteOthers);
				}

				return true;
			}
		}
		return false;
	}
	
	public void StopAnim () {
		if (anim != null)
		{
			anim.enabled = false;
		}
	}
	
	public bool IsPlaying () {
		if (anim != null)
		{
			return anim.isPlaying;
		}
		return false;
	}
	
	public void FaceToUnit(Unit unit){
		FaceToPos (BattleFunc.ToFixVector2(unit.Prop.Pos));
	}
	public void FaceToPos (FixVector2 pos, bool immediately=false, bool back=false) { 
		if (!CanRotate ())
			return;
		if (rotate == null)
		{
			BattleLog.LogError(Unit.Prop.ID + " rotate is null");
			return;
		}

		FixVector2 curPos = BattleFunc.ToFixVector2(Unit.Prop.Pos);
		FixVector2 targetPos = pos;
		FixVector2 dp;
		if(back)
			dp = curPos - targetPos;
		else
			dp = targetPos-curPos;
		// The angle is measured from +x. For example, dp = (1, 0) gives at = 0 and a y rotation of
		// 90, while dp = (0, 1) gives at = 90 and a y rotation of 0. back reverses dp so the unit
		// faces away; otherwise DOTween turns it over 0.6 s.
		float at = Mathf.Atan2((float)dp.y, (float)dp.x) * Mathf.Rad2Deg;
		if(immediately)
			rotate.eulerAngles = new Vector3(270,90-at,0);
		else{
			rotate.DORotate(new Vector3(270,90-at,0), 0.6f);
		}
		dir = Dir.Invalid;
	}

	/// <summary>
	/// A tower turns only if its TowerDefine allows rotation; every other unit can always turn.
	/// </summary>
	bool CanRotate(){
		if (Unit.Prop is TowerProperty) {
			return ((TowerProperty)Unit.Prop).TowerDefine.Rotate;
		}

		return true;
	}

	public void UpdatePos()
	{
		transform.localPosition = BattleFunc.ToVector3(Unit.Prop.Pos);
	}
	
	public void SetScale(float scale)
	{
		transform.localScale = new Vector3(scale, scale, scale);
	}
	
	public void AttachEffect (List<KeyValuePair<AttachPos, string>> effestNames, string color, Dictionary<string,string> anims, bool stopAnim, bool gray, bool hide, Dictionary<string, int> overlayNodes) {
		// Removes previous effects absent from the new list, matched on both position and name.
		// Each one found under its attach point either runs its own DespawnEffect or goes back to
		// the "Effect" pool.
		if (effests != null) {
			foreach (KeyValuePair<AttachPos, string> item in effests) {
				AttachPos destoryPos = item.Key;
				string destoryName = item.Value;

				//是否需要去掉上一次的特效
				bool destory = false;
				foreach (KeyValuePair<AttachPos, string> item2 in effestNames) {
					if ( destoryPos == item2.Key && destoryName==item2.Value) {
						destory=true;
						break;
					}
				}
				if(destory){
					continue;
				}

				Transform tf = GetAttachTr (destoryPos);
				if (tf==null) {
					continue;
				}
				Transform effect = tf.FindChild(destoryName);
				if (effect!=null) {
					if(effect.GetComponent<DespawnEffect>()!=null)
					{
						effect.GetComponent<DespawnEffect>().Run();
					}
					else
					{
						SpawnPool pool = PoolManager.Pools["Effect"];
						pool.Despawn(effect, pool.transform);
					}
				}
			}
		}

		//身上的特效
		foreach (KeyValuePair<AttachPos, string> item in effestNames) {
			AttachPos attachPos = item.Key;
			string attachName = item.Value;
			
			Transform parent = GetAttachTr (attachPos);
			if (parent==null) {
				continue;
			}
			Transform effect = parent.FindChild(attachName);
			if (effect!=null) {
				continue;
			}
			
			effect = PoolManager.Pools["Effect"].Spawn(attachName,parent);
			effect.localPosition = Vector3.zero;
			effect.gameObject.name = attachName;
			
			Animation effanim = effect.GetComponent<Animation>();
			if (effanim != null)
			{
				// An effect with both startup and stand clips gets stand queued after startup.
				if (effanim[AnimState.startup.ToString ()] != null) {
					if (effanim[AnimState.stand.ToString ()] != null) {
						effanim.CrossFadeQueued (AnimState.stand.ToString(), 0.2f, QueueMode.CompleteOthers);
					}
				}
			}
		}

		Color toColor = Color.white;
		if (!string.IsNullOrEmpty(color)) {
			toColor = BattleFunc.ToColor(color);
		}
		SetColor (toColor);  
		SetGray (gray);
		bool oldActive = gameObject.activeSelf;
		gameObject.SetActive (!hide);        
		// True only when the object was hidden and is now shown, so the stored State is played
		// again.
		if (oldActive == hide && !hide) {
			PlayState (State, 1f);
		} 
        effests = effestNames;

		// For a running monster or a standing tower or hero, if the new map adds or removes a
		// replacement for that state's clip, the map is swapped first and the clip replayed at
		// once.
		AnimState animState = AnimState.none;
        if (Unit.Fsm != null && Unit.Fsm.CurrentClassState != null)
        {
			if(Unit is Monster && Unit.Fsm.CurrentState == (int)MonsterState.MonsterRun)
			{
				animState = AnimState.run;
			}
            else if ((Unit is Tower && Unit.Fsm.CurrentState == (int)TowerState.Stand) || (Unit is Hero && Unit.Fsm.CurrentState == (int)HeroState.Stand))
            {
                animState = AnimState.stand;
            }

			if(animState != AnimState.none)
			{
				string cxt = animState.ToString();
				if( (effectAnims.ContainsKey (cxt) && !anims.ContainsKey (cxt)) || (!effectAnims.ContainsKey (cxt) && anims.ContainsKey (cxt))){
					effectAnims = anims;
					PlayState(animState, 1f);
				}
			}
        }
		effectAnims = anims;
		// Resuming after a stop plays animState, which stays none unless the unit is in one of the
		// states matched above.
		if (stopAnim)
		{
			StopAnim();
			stopedAnim = true;
		}
		else if(stopedAnim)
		{
			stopedAnim = false;
			PlayState(animState, 1f);
		}

        // Overlay nodes from the last call that are missing now go back to index 0; then every
        // requested node is set to its index.
        foreach (var item in overlayEffects)
        {
            if (!overlayNodes.ContainsKey(item.Key))
            {
                Transform overlayNode = this.transform.Find(item.Key);
                overlayNode.gameObject.AddMissingComponent<SortNodeByName>().SetOverlay(0);
            }
        }
        foreach (var item in overlayNodes)
        {
            Transform overlayNode = this.transform.Find(item.Key);
            overlayNode.gameObject.AddMissingComponent<SortNodeByName>().SetOverlay(item.Value);
        }
        overlayEffects = overlayNodes;
    }

	/// <summary>
	/// Returns the name of the first clip that is playing, or an empty string if none is playing or
	/// there is no Animation.
	/// </summary>
	string GetCurrPlayingAnimationClip(){
		if (anim==null) {
			return string.Empty;
		}
		foreach (AnimationState a in anim) {
			if(anim.IsPlaying(a.name))
			{
				return a.name;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Center, foot and head points are found by name or created under this unit at heights from
	/// Unit.Prop, then cached. Rotate returns the facing node, which may be null; any other
	/// position returns null.
	/// </summary>
	public Transform GetAttachTr(AttachPos pos)
	{
		if (pos== AttachPos.Center) {
			if (centerPoint!=null) {
				return centerPoint;
			}
			
			GameObject g = go.FindGameObjectInChildrenRecursively("_centerPoint");
			if (g == null) {
				g = new GameObject();
				g.transform.parent = tr;
				g.name = "_centerPoint";
				g.transform.localPosition = new Vector3(0, (float)Unit.Prop.Center, 0);
			}
			centerPoint = g.transform;
			return centerPoint;
		}
		else if(pos == AttachPos.Foot){
			if (footPoint!=null) {
				return footPoint;
			}
			
			GameObject g = go.FindGameObjectInChildrenRecursively("_footPoint");
			if (g == null) {
				g = new GameObject();
				g.transform.parent = tr;
				g.name = "_footPoint";
				g.transform.localPosition = new Vector3(0, (float)Unit.Prop.Foot, 0);
			}
			footPoint = g.transform;
			return footPoint;
		}
		else if(pos == AttachPos.Head) {
			if (headPoint!=null) {
				return headPoint;
			}
			
			GameObject g = go.FindGameObjectInChildrenRecursively("_headPoint");
			if (g == null) {
				g = new GameObject();
				g.name = "_headPoint";
				g.transform.parent = tr;
				g.transform.localPosition = new Vector3(0, (float)Unit.Prop.Head, 0);
			}
			headPoint = g.transform;
			return headPoint;
		}
		else if(pos == AttachPos.Rotate)
		{
			return rotate;
		}
		return null;
	}

	/// <summary>
	/// Passing empty lists through AttachEffect removes every effect, resets color, gray,
	/// visibility, replacements and overlays. The Highlighter check avoids the property adding one
	/// just to remove it.
	/// </summary>
	public void DespawnEffect(){
		AttachEffect (new List<KeyValuePair<AttachPos, string>>(), string.Empty, new Dictionary<string,string>(), false, false, false, new Dictionary<string, int>());
		if(GetComponent<Highlighter>() != null)
			DetachSelectionEffect();
        SetToNormalMat();
	}
	
	public void AttachSelectionEffect()
	{
		highlight.AddHighlighter(highlighter);
	}
	
	public void DetachSelectionEffect()
	{
		highlight.RemoveHighlighter(highlighter);
	}

	/// <summary>
	/// For TD/Diffuse renderers, _HighLight rises to 3 and then _Color turns red, each over 0.1 s.
	/// The pair runs twice (0.4 s in all) before both values are reset.
	/// </summary>
	public void BlinkColor()
	{
		Renderer[] allRenderers = this.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in allRenderers)
		{
			if (r.material.shader.name != TDShaderName)
				continue;

			Material mat = r.material;
			var to = DOTween.To(()=> mat.GetFloat("_HighLight"), delegate(float v) {
				mat.SetFloat("_HighLight",v);
			}, 3, 0.1f);
			
			var to2 = DOTween.To(()=> mat.GetColor("_Color"), delegate(Color v) {
				mat.SetColor("_Color",v);
			},new Color(1,0.3098039f,0.3098039f,1), 0.1f);

			Sequence sequence = DOTween.Sequence();
			sequence.Append(to);
			sequence.Append(to2);
			sequence.SetLoops(2, LoopType.Restart);
			sequence.Play().OnComplete(delegate() {
				mat.SetFloat("_HighLight",1);
				mat.SetColor("_Color",Color.white);
			});
		}
	}
	
	public void SetColor(Color color)
	{
		Renderer[] allRenderers = this.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in allRenderers)
		{
            if (r.material.shader.name == TDShaderName)
            {
                r.material.SetColor("_Color", color);
			}	
		}
	}
	
	/// <summary>
	/// Tweens _Gray to 1 or 0 over 2 seconds on every TD/Diffuse renderer.
	/// </summary>
	public void SetGray(bool gray)
	{
		if (grayed == gray) {
			return;
		}

		grayed = gray;
		Renderer[] allRenderers = this.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in allRenderers)
		{
			if (r.material.shader.name == TDShaderName)
			{
				var to = DOTween.To(()=> r.material.GetFloat("_Gray"), delegate(float v) {
					r.material.SetFloat("_Gray",v);      
				}, gray?1:0, 2f);
			}	
		}
	}

	/// <summary>
	/// Each TD/Diffuse renderer gets the shared upgrade material, keeping its texture and adding a
	/// gray half-alpha tint. It is recorded so SetToNormalMat can swap it back.
	/// </summary>
	public void SetToUpgradeMat()
	{
		Renderer[] allRenderers = this.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in allRenderers)
		{
            if (r.material.shader.name == TDShaderName)
            {
                Texture texture = r.material.mainTexture;
				r.material = upgradeMat;
				r.material.mainTexture = texture;
                r.material.SetColor("_TintColor", new Color(40.0f / 255.0f, 40.0f / 255.0f, 40.0f / 255.0f, 0.5f));
				
				upgradeRendererList.Add(r);
            }
		}
	}

	/// <summary>
	/// Only renderers recorded by SetToUpgradeMat are changed; they get the normal material with
	/// their current texture, and the record is then cleared.
	/// </summary>
	public void SetToNormalMat()
	{
		Renderer[] allRenderers = this.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in upgradeRendererList)
		{
            Texture texture = r.material.mainTexture;
            r.material = towerNormalMat;
            r.material.mainTexture = texture;
		}
		upgradeRendererList.Clear();
	}
}
