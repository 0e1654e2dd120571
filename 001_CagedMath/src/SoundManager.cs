#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace CagedMath
{
    /// <summary>
    /// Plays the game's sounds by name and its looping music, as Global.Sounds and Global.Music
    /// allow.
    /// </summary>
    public class SoundManager
    {
        Dictionary<string, SoundEffect> sounds;
        SoundEffectInstance music;

        public SoundManager(Game game)
        {
            sounds = new Dictionary<string, SoundEffect>();
            sounds.Add("button", game.Content.Load<SoundEffect>(@"Sounds\button"));

            music = game.Content.Load<SoundEffect>(@"Sounds\music").CreateInstance();
            music.IsLooped = true;
        }

        /// <summary>
        /// Plays the named sound when sounds are on.
        /// </summary>
        public void PlaySound(string name)
        {
            if (Global.Sounds)
                sounds[name].Play();
        }

        /// <summary>
        /// Starts or stops the music as Global.Music says.
        /// </summary>
        public void UpdateStatus()
        {
            if (Global.Music)
            {
                if (music.State != SoundState.Playing)
                    music.Play();
            }
            else
            {
                music.Stop();
            }
        }
    }
}
