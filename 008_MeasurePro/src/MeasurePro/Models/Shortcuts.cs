/*
 * Wraps a WPF KeyGesture built from a key and modifier flags, given as enums, as string names, as
 * a JSON token, or copied from another instance. The list, string and JSON constructors first set
 * an empty gesture (Key.None, no modifiers) and replace it only once parsing succeeds, so bad
 * input is logged and leaves the empty gesture instead of throwing. GetJObject writes the same
 * shape that the JToken constructor reads back, which is how ShortcutsHandleM saves and loads
 * shortcuts.
 */
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace MeasurePro.Models
{
    public struct Shortcuts
    {
        public KeyGesture KeyGesture { get; private set; }

        /// <summary>
        /// No try block here, so any exception from the KeyGesture constructor reaches the caller.
        /// </summary>
        public Shortcuts(Key key = Key.None, ModifierKeys modifierKeys = ModifierKeys.None)
        {
            this.KeyGesture = new KeyGesture(key, modifierKeys);
        }

        public Shortcuts(Key key, List<ModifierKeys> modifierKeys)
        {
            // Assigning first keeps the struct fully assigned and gives the fallback value if
            // anything below throws.
            KeyGesture = new KeyGesture(Key.None, ModifierKeys.None);
            try
            {
                ModifierKeys modifierKeysMerged = ModifierKeys.None;
                // Flags are OR-ed, so { Control, Shift } gives Control | Shift; an empty list
                // gives no modifiers.
                foreach (var mKeys in modifierKeys)
                {
                    modifierKeysMerged |= mKeys;
                }
                KeyGesture = new KeyGesture(key, modifierKeysMerged);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public Shortcuts(string key, List<string> modifierKeys)
        {
            KeyGesture = new KeyGesture(Key.None, ModifierKeys.None);
            try
            {
                // Names parse case-insensitively, so "s" and "control" are accepted; an unknown
                // name throws, is logged, and leaves the empty gesture.
                Key k = (Key)Enum.Parse(typeof(Key), key, true);
                ModifierKeys modifierKeysMerged = ModifierKeys.None;
                foreach(var mKeys in modifierKeys)
                {
                    ModifierKeys temp = (ModifierKeys)Enum.Parse(typeof(ModifierKeys), mKeys, true);
                    modifierKeysMerged |= temp;
                }
                KeyGesture = new KeyGesture(k, modifierKeysMerged);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public Shortcuts(JToken val)
        {
            this.KeyGesture = new KeyGesture(Key.None, ModifierKeys.None);
            try
            {
                if (val["KeyGesture"] != null && val["KeyGesture"]["Modifiers"] != null)
                {
                    // Each value is a string that GetJObject already JSON-encoded, so
                    // deserializing strips the extra quotes before Enum.Parse sees it.
                    var modifiers = JsonConvert.DeserializeObject<dynamic>(val["KeyGesture"]["Modifiers"].Value<string>());
                    var keyName = JsonConvert.DeserializeObject<dynamic>(val["KeyGesture"]["Key"].Value<string>());
                    // Enum.Parse also accepts the comma form that ModifierKeys.ToString gives for
                    // several flags, such as "Control, Shift".
                    ModifierKeys modifierKeysMerged = (ModifierKeys)Enum.Parse(typeof(ModifierKeys), modifiers, true);
                    Key k = (Key)Enum.Parse(typeof(Key), keyName, true);
                    KeyGesture = new KeyGesture(k, modifierKeysMerged);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public Shortcuts(Shortcuts rhs)
        {
            // Builds a new KeyGesture from the source's key and modifiers rather than sharing the
            // source's gesture object.
            this.KeyGesture = new KeyGesture(rhs.KeyGesture.Key, rhs.KeyGesture.Modifiers);
        }

        public override string ToString()
        {
            // Example: Control with S gives "Control + S"; two modifiers give "Control, Shift +
            // S".
            return KeyGesture.Modifiers.ToString() + " + " + KeyGesture.Key.ToString();
        }

        public static bool operator ==(Shortcuts p1, Shortcuts p2)
        {
            // A default struct has a null gesture, and then both this operator and != return
            // false.
            if (p1.KeyGesture != null && p2.KeyGesture != null && p1.KeyGesture.Key == p2.KeyGesture.Key && p1.KeyGesture.Modifiers == p2.KeyGesture.Modifiers)
                return true;
            return false;
        }

        public static bool operator !=(Shortcuts p1, Shortcuts p2)
        {
            if (p1.KeyGesture != null && p2.KeyGesture != null && (p1.KeyGesture.Key != p2.KeyGesture.Key || p1.KeyGesture.Modifiers != p2.KeyGesture.Modifiers))
                return true;
            return false;
        }

        public JObject GetJObject()
        {
            try
            {
                // Produces {"KeyGesture":{"Modifiers":"\"Control\"","Key":"\"S\""}}, each enum
                // name serialized into a quoted string.
                return new JObject
                {
                    {
                        "KeyGesture",
                        new JObject
                        {
                            { "Modifiers", JsonConvert.SerializeObject(this.KeyGesture.Modifiers.ToString()) },
                            { "Key", JsonConvert.SerializeObject(this.KeyGesture.Key.ToString()) }
                        }
                    }
                };
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }
    }
}
