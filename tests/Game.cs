/*
 * Drives the game from tests in place of a host. The static constructor registers the two levels
 * once. Load resets shared state, loads a level and runs frames. The other helpers act on the
 * scene and then advance frames so the effects show. Everything here works on static game state,
 * so the assembly disables parallel test runs.
 */
using System;
using System.Linq;
using CultClicker.Buildings;
using CultClicker.Enemies;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CultClicker.Tests
{
    /// <summary>
    /// Plays the host's part as the example does: the levels registered, frames run, messages sent.
    /// </summary>
    internal static class Game
    {
        static Game()
        {
            Application.RegisterLevel("splash", Levels.Splash);
            Application.RegisterLevel("ritual", Levels.Ritual);
        }

        public static GameManager Manager
        {
            get { return GameManager.Instance; }
        }

        /// <summary>
        /// Loads a level afresh and runs its first frame.
        /// </summary>
        public static void Load(string level)
        {
            // Time scale and axes are static, so a value left by an earlier test would carry over.
            Time.timeScale = 1f;
            Input.SetAxisRaw("Pause", 0f);
            Application.LoadLevel(level);
            Frames(2);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.RunFrame();
            }
        }

        public static void Wait(float seconds)
        {
            // Assumes 60 frames a second, so 1.5 seconds runs 90 frames.
            Frames((int)Math.Round(seconds * 60f));
        }

        public static T Get<T>(string name)
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        public static void Click(string name)
        {
            GameObject.Find(name).SendMessage("OnClick");
            Frames(1);
        }

        public static void Press(string axis)
        {
            // The axis reads 1 for exactly one frame, then is released.
            Input.SetAxisRaw(axis, 1f);
            Frames(1);
            Input.SetAxisRaw(axis, 0f);
        }

        public static Building Building(BuildingType type)
        {
            // Single throws unless exactly one building has this type.
            return Manager.Buildings.Single(b => b.Type == type);
        }

        /// <summary>
        /// Clones the level's enemy prefab into the field, as a wave does.
        /// </summary>
        public static Enemy Spawn(float x, float y, int health)
        {
            // Always clones the first entry of the spawn list.
            var enemy = NGUITools.AddChild(Manager.KillingField, CombatManager.Instance.spawnList[0]);
            enemy.transform.localPosition = new Vector3(x, y);
            enemy.GetComponent<Enemy>().Health = health;
            return enemy.GetComponent<Enemy>();
        }
    }
}
