/*
 * Serializable description of one attachment on a target object, carrying audio, video, image and
 * text fields side by side whatever the chosen type. AttachmentTypeChanged turns type into one
 * private flag, and the four check methods read those flags. Unity does not serialize private
 * fields without SerializeField, so after loading, every check returns false until
 * AttachmentTypeChanged runs on this instance.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    [Serializable]
    public class InteractiveAttachment
    {
        public GameObject target;
        private bool videoAtt;
        private bool audioAtt;
        private bool imageAtt;
        private bool textAtt;

        public Attachment_Type type;

        public AudioClip audioClip;
        public string audioTitleText;
        public string audioDescription;
        [Tooltip("This allows the audio to play the moment that the attachment is opened.")]
        public bool autoPlayAudio;
        [Tooltip("This allows the audio to be looped if checked.")]
        public bool loopAudio;

        public VideoClip videoClip;
        public string videoTitleText;
        public string videoDescription;
        [Tooltip("This allows the video to play the moment that the attachment is opened.")]
        public bool autoPlayVideo;
        [Tooltip("This allows the video to be looped if checked.")]
        public bool loopVideo;

        public Sprite image;
        public string imageTitleText;
        public string imageDescription;

        public string textTitleText;
        public string textString;

        /// <summary>
        /// Unity's bool conversion treats a destroyed target like null, so both cases return
        /// "Empty".
        /// </summary>
        public override string ToString()
        {
            if (this.target)
            {
                return this.target.name;
            }
            else
            {
                return "Empty";
            }
        }

        /// <summary>
        /// Clears all four flags before setting the one for type, so no two are ever set together.
        /// Any other enum value throws ArgumentOutOfRangeException after the clear, which leaves
        /// every flag false.
        /// </summary>
        public void AttachmentTypeChanged()
        {
            videoAtt = false;
            audioAtt = false;
            imageAtt = false;
            textAtt = false;
            
            switch (this.type)
            {
                case Attachment_Type.AUDIO:
                    audioAtt = true;
                    break;
                case Attachment_Type.VIDEO:
                    videoAtt = true;
                    break;
                case Attachment_Type.TEXT:
                    textAtt = true;
                    break;
                case Attachment_Type.IMAGE:
                    imageAtt = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reports the flag from the last AttachmentTypeChanged call rather than the current type
        /// field, so it lags if type changes without that call.
        /// </summary>
        public bool AudioCheck()
        {
            return audioAtt;
        }

        public bool VideoCheck()
        {
            return videoAtt;
        }
        
        public bool ImageCheck()
        {
            return imageAtt;
        }
        
        public bool TextCheck()
        {
            return textAtt;
        }
    }
}
