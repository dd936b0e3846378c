/*
 * Empty singleton component that declares no members of its own.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameCenterController : SingletonBehaviour<GameCenterController> {
}
