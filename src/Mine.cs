using UnityEngine;

/// <summary>
/// Mine special abilities can occurs after char was land to battlefield.
/// </summary>
public class Mine : BaseCharacter
{
    protected void Awake()
    {
        // Set before base.Awake, so any use of stateSpecialAttack there already gets the mine
        // state.
        stateSpecialAttack = new MineSpecialAttack();
        base.Awake();
        // Set after base.Awake, so mines stay unselectable whatever the base setup assigns.
        IsSelectable = false;
    }

    public void PlaySpawnEffects()
    {
        // The fade-in is skipped when spawnTweenTime is zero or the replay is being skipped.
        if (spawnTweenTime != 0 && !GameController.Instance.SkipReplay)
        {
            BaseUnitTweener.Begin(this, spawnTweenTime, spawnDelay, true);            
            // Set after Begin, so linear easing applies to the tween it just started.
            GetComponent<BaseUnitTweener>().method = UITweener.Method.Linear;
        }

        if (!string.IsNullOrEmpty(spawnEffect) && gameObject.GetComponent<EffectsContainer>() != null)
        {
            EffectData effect = gameObject.GetComponent<EffectsContainer>().FindDataByName(spawnEffect);            
            if (effect != null)
            {
                EffectManager.Add(effect);
            }
        }
    }
}
