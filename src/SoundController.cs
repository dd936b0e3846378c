/*
 * Plays sound effects by GameSounds value and survives scene loads. PlaySound maps each value to a
 * serialized clip. The three block-destroy sounds go through their own AudioSource; every other
 * mapped clip goes through the shared one. Each playback is a coroutine that waits the requested
 * delay and only then checks the SFX setting in UserSettings. Turning SFX off during the delay
 * therefore drops an already queued sound. PlayOneShot lets clips overlap on a source.
 */
using UnityEngine;
using System.Collections;

public class SoundController : SingletonBehaviour<SoundController>
{
    /// <summary>
    /// Shared source for every clip except the block-destroy ones.
    /// </summary>
    [SerializeField]
    AudioSource source;
    /// <summary>
    /// Dedicated source for destroyBlock2 to 4, keeping them off the shared source.
    /// </summary>
    [SerializeField]
    AudioSource sourceBlockDestroy;

    [SerializeField]
    AudioClip gameSuccessFireworks;
    [SerializeField]
    AudioClip destroyBlock2;
    [SerializeField]
    AudioClip destroyBlock3;
    [SerializeField]
    AudioClip destroyBlock4;
    [SerializeField]
    AudioClip shakeBlock;
    [SerializeField]
    AudioClip sendReqToPlace;
    [SerializeField]
    AudioClip createRemainingMoveBooster;
    [SerializeField]
    AudioClip createRocket;
    [SerializeField]
    AudioClip createBomb;
    [SerializeField]
    AudioClip createDestroyAType;
    [SerializeField]
    AudioClip reqComplete;
    [SerializeField]
    AudioClip putStar1;
    [SerializeField]
    AudioClip putStar2;
    [SerializeField]
    AudioClip putStar3;

    [SerializeField]
    AudioClip buttonClick;
    [SerializeField]
    AudioClip slideIn;
    [SerializeField]
    AudioClip slideOut;
    [SerializeField]
    AudioClip closePopup;

    [SerializeField]
    AudioClip useRocket;
    [SerializeField]
    AudioClip useBomb;
    [SerializeField]
    AudioClip useDestroyAType;

    [SerializeField]
    AudioClip useDodecahedron;
    [SerializeField]
    AudioClip useBubbleGum;

    [SerializeField]
    AudioClip breakCage;

    [SerializeField]
    AudioClip breakMacaron;

    [SerializeField]
    AudioClip breakCracker;

    [SerializeField]
    AudioClip shuffle;

    [SerializeField]
    AudioClip windMill;

    [SerializeField]
    AudioClip cupcakeGirlSound;

    [SerializeField]
    AudioClip bubblePop;

    [SerializeField]
    AudioClip wrappedCandyUnwrap;
    [SerializeField]
    AudioClip wrappedCandyDestroy;

    [SerializeField]
    AudioClip cottonCandy;

    [SerializeField]
    AudioClip useCandyCane;

    [SerializeField]
    AudioClip useGummyBear;

    [SerializeField]
    AudioClip useRainbowLollipop;

    [SerializeField]
    AudioClip useTopping;

    void Start()
    {
        // Keeps the controller and its assigned clips through scene changes.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// waitTime is in seconds and applies per call. For example, PlaySound(putStar2, 0.5f) plays
    /// half a second later, or not at all if SFX is off by then.
    /// </summary>
    public void PlaySound(GameSounds sound, float waitTime = 0f)
    {
        // Stays null for a value with no case or an unassigned clip field; either way nothing
        // plays.
        AudioClip ac = null;

        switch (sound)
        {
            case GameSounds.destroyBlock2:
                ac = destroyBlock2;

                // The block-destroy cases start playback right here, on their own source.
                StartCoroutine(_PlaySound(sourceBlockDestroy, ac, waitTime));
                break;
            case GameSounds.destroyBlock3:
                ac = destroyBlock3;

                StartCoroutine(_PlaySound(sourceBlockDestroy, ac, waitTime));
                break;
            case GameSounds.destroyBlock4:
                ac = destroyBlock4;

                StartCoroutine(_PlaySound(sourceBlockDestroy, ac, waitTime));
                break;
            case GameSounds.shakeBlock:
                ac = shakeBlock;
                break;
            case GameSounds.sendReqToPlace:
                ac = sendReqToPlace;
                break;
            case GameSounds.createRemainingMoveBooster:
                ac = createRemainingMoveBooster;
                break;
            case GameSounds.createRocket:
                ac = createRocket;
                break;
            case GameSounds.createBomb:
                ac = createBomb;
                break;
            case GameSounds.createDestroyAType:
                ac = createDestroyAType;
                break;
            case GameSounds.reqComplete:
                ac = reqComplete;
                break;
            case GameSounds.putStar1:
                ac = putStar1;
                break;
            case GameSounds.putStar2:
                ac = putStar2;
                break;
            case GameSounds.putStar3:
                ac = putStar3;
                break;
            case GameSounds.buttonClick:
            // selectAbility has no clip of its own and reuses the button click.
            case GameSounds.selectAbility:
                ac = buttonClick;
                break;
            case GameSounds.slideIn:
                ac = slideIn;
                break;
            case GameSounds.slideOut:
                ac = slideOut;
                break;
            case GameSounds.closePopup:
                ac = closePopup;
                break;
            case GameSounds.useRocket:
                ac = useRocket;
                break;
            case GameSounds.useBomb:
                ac = useBomb;
                break;
            case GameSounds.useDestroyAType:
                ac = useDestroyAType;
                break;
            case GameSounds.useDodecahedron:
                ac = useDodecahedron;
                break;
            case GameSounds.useBubbleGum:
                ac = useBubbleGum;
                break;
            case GameSounds.breakCage:
                ac = breakCage;
                break;
            case GameSounds.breakMacaron:
                ac = breakMacaron;
                break;
            case GameSounds.breakCracker:
                ac = breakCracker;
                break;
            case GameSounds.shuffle:
                ac = shuffle;
                break;
            case GameSounds.windMill:
                ac = windMill;
                break;
            case GameSounds.cupcakeGirlSound:
                ac = cupcakeGirlSound;
                break;
            case GameSounds.bubblePop:
                ac = bubblePop;
                break;
            case GameSounds.wrappedCandyUnwrap:
                ac = wrappedCandyUnwrap;
                break;
            case GameSounds.wrappedCandyDestroy:
                ac = wrappedCandyDestroy;
                break;
            case GameSounds.cottonCandy:
                ac = cottonCandy;
                break;
            case GameSounds.useCandyCane:
                ac = useCandyCane;
                break;
            case GameSounds.useGummyBear:
                ac = useGummyBear;
                break;
            case GameSounds.useRainbowLollipop:
                ac = useRainbowLollipop;
                break;
            case GameSounds.useTopping:
                ac = useTopping;
                break;
            case GameSounds.gameSuccessFireworks:
                ac = gameSuccessFireworks;
                break;
        }

        // Besides the null check, this skips the three block-destroy values, which already queued
        // playback above. Without it they would play twice, once per source.
        if (ac != null && sound != GameSounds.destroyBlock2 && sound != GameSounds.destroyBlock3 && sound != GameSounds.destroyBlock4)
        {
            //multi play sound
            StartCoroutine(_PlaySound(source, ac, waitTime));
        }
    }

    /// <summary>
    /// The coroutine belongs to this component, so it ends without playing if the object is
    /// disabled or destroyed before the delay ends.
    /// </summary>
    IEnumerator _PlaySound(AudioSource aSource, AudioClip ac, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        if (UserSettings.instance.IsSFXOn())
        {
            // PlayOneShot does not stop a clip already playing on the source, so rapid calls
            // layer.
            aSource.PlayOneShot(ac);
        }
    }
}
