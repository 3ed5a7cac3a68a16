/*
 * Receives animation events by method name (sfx, sfxstop, vfx) and turns their string argument
 * into calls on the sound and effect modules from GameEngine. vfx splits its argument on '::' into
 * an id followed by key=value options. InterpretArgument folds these options into a VfxArguments
 * object and a spawn Transform, and then the effect is spawned.
 */
using System;
using UnityEngine;

/// <summary>
/// ANIMATION GENERIC WRAPPER FOR MISC SFX/VFX EVENT
/// </summary>
public class GenericSfxVfxEventListener : UnityEngine.MonoBehaviour
{
    private static string vfxArgLoop = "loop";
	private static string vfxArgBone = "bone";
	private static string vfxArgDuration = "duration";

	private string[] animStringSplit = new string[]{"::"};
	private string[] argsStringSplit = new string[]{"="};

	private Core.Interface.IVfxModule vfxModule;
	private Core.Interface.ISoundModule sfxModule;

	protected Transform cachedTransform;

	/// <summary>
	/// Each module is fetched on first use instead of in Awake, then cached.
	/// </summary>
	private Core.Interface.IVfxModule VfxModule { 
		get{ return vfxModule ?? (vfxModule = GameEngine.Module<Core.Interface.IVfxModule>()); }
	}

	private Core.Interface.ISoundModule SfxModule { 
		get{ return sfxModule ?? (sfxModule = GameEngine.Module<Core.Interface.ISoundModule>()); }
	}

	protected virtual void Awake()
	{
		cachedTransform = transform;
	}

	private void sfx(string eventData) // e.g. "sfx id"
	{
		// The whole event string is the sound id, and the sound plays at this object's transform.
		SfxModule.PlaySound(cachedTransform, new Core.DataTypes.SoundId(eventData), null, null);
	}
		
	private void sfxstop(string eventData) // e.g. "sfx id"
	{
		SfxModule.StopSoundGroup(new Core.DataTypes.SoundId(eventData));
	}
		
	private void vfx(string eventData) // e.g. "vfx id::duration=1::loop=true::bone=bonename"
	{
		Transform vfxTransform = cachedTransform;
		Modules.Vfx.VfxArguments vfxArgs = new Modules.Vfx.VfxArguments();

		// For "fx::duration=1::bone=Hand" the id is "fx", and the two options are applied in
		// order.
		string[] vfxId_args = eventData.Split(animStringSplit, System.StringSplitOptions.None);

		for (int i = 1; i < vfxId_args.Length; i++)	// Start at 1
		{
			InterpretArgument(vfxId_args[i], vfxArgs, ref vfxTransform);
		}
			
		VfxModule.SpawnVfx(vfxTransform, new Core.DataTypes.GenericId(vfxId_args[0]), vfxArgs, null);
	}
		
	private void InterpretArgument(string split, Modules.Vfx.VfxArguments args, ref Transform vfxTransform)
	{
		string[] keyvalue = split.Split(argsStringSplit, System.StringSplitOptions.None);

		if(string.CompareOrdinal(keyvalue[0], vfxArgBone) == 0)
		{
			// The search runs under the current spawn transform, itself included, so repeated bone
			// options narrow it; an unknown name leaves vfxTransform null.
			vfxTransform = vfxTransform.GetChildrenInHierarchy(keyvalue[1]);
		}
		else if(string.CompareOrdinal(keyvalue[0], vfxArgDuration) == 0)
		{
			// On failure TryParse writes 0 to duration. A known key without '=' throws
			// IndexOutOfRangeException, and unknown keys are ignored.
			float.TryParse(keyvalue[1], out args.duration);						
		}
		else if(string.CompareOrdinal(keyvalue[0], vfxArgLoop) == 0)
		{
			// A looping effect is not a one-shot, so playOnce takes the inverse; a failed parse
			// writes false.
			bool loop;
			args.playOnce = bool.TryParse(keyvalue[1], out loop) && !loop;
		}
	}
}
