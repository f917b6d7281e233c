// Stand-in for the Spine runtime: a SkeletonAnimation whose animation state and skeleton remember what was set on them.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.AnimationState state = new Spine.AnimationState();
        public Skeleton skeleton = new Skeleton();
    }
}

namespace Spine
{
    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// Any name is stored, whereas Spine throws for an animation the skeleton data lacks.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation { Name = animationName }, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            tracks.TryGetValue(trackIndex, out entry);
            return entry;
        }
    }

    public class TrackEntry
    {
        public int TrackIndex;
        public Animation Animation;
        public bool Loop;
    }

    public class Animation
    {
        public string Name;
    }

    public class Skeleton
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

        /// <summary>
        /// Any name makes a slot here; Spine throws on unknown names.
        /// </summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            slots[slotName] = new Slot { Attachment = new Attachment { Name = attachmentName } };
        }

        public Slot FindSlot(string slotName)
        {
            Slot slot;
            slots.TryGetValue(slotName, out slot);
            return slot;
        }
    }

    public class Slot
    {
        public Attachment Attachment;
    }

    public class Attachment
    {
        public string Name;
    }
}
