using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The character on stage: walks in from where it was spawned to the centre, and off to the left.
/// </summary>
public class NPC : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer = null;

    [SerializeField]
    private float walkTime = 1f;

    private CharacterData character;

    public Action OnReady;

    public void SendIn(CharacterData characterData)
    {
        character = characterData;
        spriteRenderer.sprite = character.Sprite;

        StartCoroutine(WalkAsync(Vector3.zero, false));
    }

    public void SendOut()
    {
        StopAllCoroutines();

        float offscreen = 27f + (character != null ? character.ExtraOffscreenDistance : 0f);

        StartCoroutine(WalkAsync(Vector3.left * offscreen, true));
    }

    private IEnumerator WalkAsync(Vector3 target, bool leaving)
    {
        Go.killAllTweensWithTarget(transform);
        Go.to(transform, walkTime, new GoTweenConfig().position(target).setEaseType(GoEaseType.QuartOut));

        yield return new WaitForSeconds(walkTime);

        if (leaving)
        {
            Destroy(gameObject);
        }
        else if (OnReady != null)
        {
            OnReady();
        }
    }
}
