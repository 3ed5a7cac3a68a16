/*
 * Fires sounds, spawned effects and SendMessage calls when a SwfClip reaches configured frames of
 * named sequences. FXEvent subscribes to the clip's sequence and frame change events. On each
 * change it first unspawns effects whose lifetime has elapsed. It then triggers every FrameEvent
 * of the matching sequence whose frame equals the clip's current frame. Each FXDefinition keeps at
 * most one live instance and records its spawn time for the lifetime check.
 */
using System;
using UnityEngine;
using FTRuntime;

[Serializable]
public class FXDefinition
{
	[SerializeField] float lifeTime;
	[SerializeField] GameObject prefab;
	[SerializeField] Transform parent;
	[SerializeField] bool useWorldCoordinate;
	[SerializeField] Vector3 position;
	[SerializeField] Vector3 orientation;
	[SerializeField] Vector3 scale = Vector3.one;

	GameObject instance;
	float time;

	public void Spawn( GameObject go )
	{
		// A definition with a live instance will not spawn again until Unspawn clears it.
		if (instance != null || prefab == null)
			return;

		Transform localParent = parent;
		if (parent == null)
		{
			localParent = go.transform.parent;
		}

		// Parent choice is the explicit parent first, else the triggering object's parent; world
		// coordinates override both with no parent.
		if (useWorldCoordinate)
		{
			localParent = null;
		}

		time = Time.time;
		instance = GameObject.Instantiate( prefab, localParent );
		instance.transform.localScale = scale;
		instance.transform.localPosition = position;
		// Without an explicit parent the offset is shifted by the triggering object's world
		// position: position (0,1,0) with the object at (3,0,0) gives localPosition (3,1,0).
		if (useWorldCoordinate == false && parent == null)
		{
			instance.transform.localPosition += go.transform.position;
		}
		instance.transform.localEulerAngles = orientation;
	}

	public void Unspawn()
	{
		if (instance == null)
			return;
		
		MonoBehaviour.Destroy( instance );
		instance = null;
	}

	public bool IsLifeOver()
	{
		// This measures from the time stored by the last Spawn; Unspawn ignores the result when no
		// instance exists.
		return ( (Time.time - time) >= lifeTime );
	}
}

[Serializable]
[RequireComponent( typeof(SwfClip) )]
public class FXEvent : MonoBehaviour
{
	SwfClip swfClip;

	[Serializable]
	public class FrameEvent
	{
		public int frame;
		public string sfx;
		public bool uniqueSfx = true;
		public FXDefinition vfx;
		public string SendMessageObject;
		public string SendMessageMethod;

		public void Trigger( GameObject go )
		{
			if (string.IsNullOrEmpty (sfx) == false)
			{
                IMinigameModule minigameModule = GameEngine.Module<IMinigameModule>();
                if (uniqueSfx)
                    minigameModule.CurrentMinigame.PlaySoundUnique( sfx );
                else
                    minigameModule.CurrentMinigame.PlaySound( sfx, null );
            }
			if (vfx != null)
			{
				vfx.Spawn( go );
			}
			if (String.IsNullOrEmpty(SendMessageObject) == false && String.IsNullOrEmpty(SendMessageMethod) == false)
			{
				// GameObject.Find returns null when no active object has that name, and this call
				// then throws NullReferenceException.
				GameObject.Find( SendMessageObject ).SendMessage( SendMessageMethod );
			}
		}
	}

	[Serializable]
	public class SequenceEvent
	{
		public string sequence;
		public FrameEvent[] frameEvents;
	}

	[SerializeField] public SequenceEvent[] sequenceEvents;

	void Awake()
	{
		swfClip = GetComponent<SwfClip>();
		// RemoveFinishedEvent is added before StartEvents on both events, so an expired effect is
		// cleared before the same change can spawn it again.
		swfClip.OnChangeSequenceEvent += RemoveFinishedEvent;
		swfClip.OnChangeSequenceEvent += StartEvents;
		swfClip.OnChangeCurrentFrameEvent += RemoveFinishedEvent;
		swfClip.OnChangeCurrentFrameEvent += StartEvents;
	}

	void OnDestroy()
	{
		if (swfClip != null)
		{
			swfClip.OnChangeSequenceEvent -= RemoveFinishedEvent;
			swfClip.OnChangeSequenceEvent -= StartEvents;
			swfClip.OnChangeCurrentFrameEvent -= RemoveFinishedEvent;
			swfClip.OnChangeCurrentFrameEvent -= StartEvents;
		}
	}

	void RemoveFinishedEvent( SwfClip clip )
	{
		// Every sequence is checked, not only the current one, so effects from an earlier sequence
		// still expire, though only when the clip changes frame or sequence.
		for (int x = 0; x < sequenceEvents.Length; ++x)
		{
			for (int i = 0; i < sequenceEvents[x].frameEvents.Length; ++i)
			{
				if (sequenceEvents[x].frameEvents[i].vfx != null && sequenceEvents[x].frameEvents[i].vfx.IsLifeOver())
				{
					sequenceEvents[x].frameEvents[i].vfx.Unspawn();
				}
			}
		}
	}

	void StartEvents( SwfClip clip )
	{
		for (int i = 0; i < sequenceEvents.Length; ++i)
		{
			if (sequenceEvents[i].sequence == clip.sequence)
			{
				bool foundEvent = false;

				for (int x = 0; x < sequenceEvents[i].frameEvents.Length; ++x)
				{
					if (sequenceEvents[i].frameEvents[x].frame == clip.currentFrame)
					{
						sequenceEvents[i].frameEvents[x].Trigger( gameObject );
						foundEvent = true;
					}
				}
					
				// This stops at the first matching sequence entry that fired something; a later
				// entry with the same name is used only when earlier ones had nothing at this
				// frame.
				if (foundEvent)
					break;
			}
		}
	}
}
