/*
 * Base class for game entities that keeps a list of links to other entities and a cache of audio
 * sources keyed by clip name. A link is a (kind, entity) pair: AddLink asks CanLink, calls
 * LinkAdded, then stores it, and removing a link calls ReleaseLink on the linked entity with this
 * entity as the argument. PlayAudio reuses one AudioSource per clip name and adds an AudioFader
 * that starts it from zero volume, and StopAudio adds a second fader that runs from the current
 * volume to zero. PlayNewAudio makes throwaway sources, which ClearFinishedAudio destroys once
 * they stop.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseEntity : ColliderCallback
{
	public enum Link
	{
		Move,
		Hold,
		Lock,
	}

	/// <summary>
	/// Equality of two LinkRef values compares both fields, so List.Contains matches only the same
	/// kind with the same entity.
	/// </summary>
	public struct LinkRef
	{
		public Link link;
		public BaseEntity entity;

		public LinkRef(Link link, BaseEntity entity)
		{
			this.link = link;
			this.entity = entity;
		}
	}

	protected List<LinkRef> links = new List<LinkRef>();

	public virtual void BuildEntity(){ }
	public virtual void ClearEntity(){ }

	public bool AddLink(LinkRef lR)
	{
		// A duplicate pair is rejected. LinkAdded runs before the add, so overrides see the list
		// without the new link.
		if(CanLink(lR) && !links.Contains(lR))
		{
			LinkAdded(lR);
			links.Add(lR);
			return true;
		}
		return false;
	}

	public void RemoveLink(LinkRef lR)
	{
		if(links.Contains(lR))
		{
			// The other entity is told who released it. For example, when the player calls
			// RemoveLink on ForceLift's hold link, ForceLift.ReleaseLink receives the player.
			lR.entity.ReleaseLink(this);
			links.Remove(lR);
		}
	}

	public void RemoveAllLinks()
	{
		// The loop runs backwards so that removing an entry does not shift ones not yet visited.
		// Entries whose entity is null are skipped and stay in the list.
		for(var i = links.Count - 1; i >= 0; i--)
		{
			var lR = links[i];
			if(lR.entity == null) continue;

			lR.entity.ReleaseLink(this);
			links.Remove(lR);
		}
	}

	public bool IsLinked() { return links.Count > 0; }

	public virtual bool CanLink(LinkRef lR) { return true; }
	protected virtual void LinkAdded(LinkRef lR) { }
	public virtual void ReleaseLink(BaseEntity bE) { }

	// Audio
	private Dictionary<string, AudioFader> audioFaderOn = new Dictionary<string, AudioFader>();
	private Dictionary<string, AudioFader> audioFaderOff = new Dictionary<string, AudioFader>();

	private Dictionary<string, AudioSource> audioDic = new Dictionary<string, AudioSource>();
	protected void PlayAudio(AudioClip clip, bool loop, float volume, float pitch)
	{
		PlayAudio(clip, gameObject, loop, volume, pitch);
	}

	protected void PlayAudio(AudioClip clip, GameObject obj, bool loop, float volume, float pitch)
	{
		// Test for Volume
		if(!MainScript.Instance.volume) return;

		// Find Existing Source
		AudioSource source = null;
		// The source is looked up by clip name, so clips sharing a name share a source. A source
		// that was destroyed compares equal to null and is replaced by a new one on obj.
		if(audioDic.ContainsKey(clip.name))
		{
			source = audioDic[clip.name];
			if(source == null)
			{
				source = obj.AddComponent<AudioSource>();
				audioDic[clip.name] = source;
			}
		}
		else
		{
			source = obj.AddComponent<AudioSource>();
			audioDic[clip.name] = source;
		}

		// Test to See if Source is Playing
		if(source.isPlaying) return;

		// Set Up New Source and Play
		source.clip = clip;
		source.loop = loop;
		// The source starts silent. The fader below is initialized with zero and the requested
		// volume.
		source.volume = 0.0f;
		source.pitch = pitch;
		source.Play();

		// Start Fade-In
		if(audioFaderOn.ContainsKey(clip.name) && audioFaderOn[clip.name] != null) return;
		// A new fader is added only when none exists for this clip or the earlier one has been
		// destroyed. It goes on this entity's object even when the source is on obj.
		audioFaderOn[clip.name] = gameObject.AddComponent<AudioFader>();
		audioFaderOn[clip.name].Initialize(source, 0.5f, 0f, volume);
	}

	protected void StopAudio(AudioClip clip)
	{
		// Ensure Source
		if(!audioDic.ContainsKey(clip.name)) return;
		var source = audioDic[clip.name];
		if(source == null) return;

		// Start FadeOut
		if(audioFaderOff.ContainsKey(clip.name) && audioFaderOff[clip.name] != null) return;
		// StopAudio does not stop the source itself. It only hands the current volume and a target
		// of zero to a fade-out fader, one per clip at a time.
		audioFaderOff[clip.name] = gameObject.AddComponent<AudioFader>();
		audioFaderOff[clip.name].Initialize(source, 1f, source.volume, 0f);
	}

	protected void PlayNewAudio(AudioClip clip, float volume, float pitch)
	{
		// Test for Volume
		if(!MainScript.Instance.volume) return;

		// Create New Source
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
	}

	protected void ClearFinishedAudio()
	{
		var sources = gameObject.GetComponents<AudioSource>();
		foreach(var source in sources)
		{
			// Sources for clips named in audioDic are kept for reuse. Only the one-shot sources
			// from PlayNewAudio are destroyed, and only after they stop playing.
			if(audioDic.ContainsKey(source.clip.name)) continue;
			if(!source.isPlaying) Destroy(source);
		}
	}

	public bool IsInSquareBound(Transform t, float dist)
	{
		// This tests a square, not a circle: both axis offsets must be strictly below dist. For
		// example, an offset of (3,3) with dist 4 passes, even though its straight-line distance
		// is about 4.24.
		if(Mathf.Abs(t.position.x - transform.position.x) < dist)
		{
			if(Mathf.Abs(t.position.y - transform.position.y) < dist)
			{
				return true;
			}
		}
		return false;
	}
}
