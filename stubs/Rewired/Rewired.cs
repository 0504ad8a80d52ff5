// Small working replacement for Rewired: players read the engine stand-in's input device by player
// id and by the actions that the scene's InputManager lists.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        public List<string> actions = new List<string>();
    }

    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();

        public class PlayerHelper
        {
            /// <summary>
            /// Builds a new Player on every call, unlike Rewired, which returns the same player
            /// object for an id.
            /// </summary>
            public Player GetPlayer(int playerId) => new Player(playerId);
        }

        public class MappingHelper
        {
            public int GetActionId(string actionName) => Object.FindObjectOfType<InputManager>().actions.IndexOf(actionName);
        }
    }

    public class Player
    {
        readonly int _id;
        readonly InputManager _manager = Object.FindObjectOfType<InputManager>();

        public Player(int id) => _id = id;

        string Key(int actionId) => _id + ":" + _manager.actions[actionId];

        public bool GetButton(int actionId) => Engine.held.ContainsKey(Key(actionId));
        public bool GetButtonDown(int actionId) => GetButton(actionId) && !Engine.prev.ContainsKey(Key(actionId));
        public bool GetButtonUp(int actionId) => !GetButton(actionId) && Engine.prev.ContainsKey(Key(actionId));
        public float GetAxis(int actionId) => Engine.held.TryGetValue(Key(actionId), out float value) ? value : 0;
    }
}
