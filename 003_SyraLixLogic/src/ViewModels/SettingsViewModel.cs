/*
 * Keeps string settings in a dictionary behind a string indexer. Reading an unknown key returns
 * string.Empty instead of throwing, and writing a blank value deletes the entry. Each indexer
 * write raises PropertyChanged for "Item", so bindings to indexed entries refresh.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;

namespace SyraLix.Logic.ViewModels {
    public class SettingsViewModel : ViewModelBase
    {

        public SettingsViewModel()
        {
            this.Values = new Dictionary<string, string>();
        }

        #region Properties
        public Dictionary<string, string> Values { get; set; }

        public string this[string key]
        {
            get
            {
                // A null key makes ContainsKey throw ArgumentNullException, on reads and writes
                // alike.
                if (this.Values.ContainsKey(key))
                {
                    return this.Values[key];
                }
                return string.Empty;
            }

            set
            {
                if (this.Values.ContainsKey(key))
                {
                    // Null, empty or whitespace-only values remove the key, e.g. this["x"] = " "
                    // deletes "x".
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        Values.Remove(key);
                    }
                    else
                    {
                        this.Values[key] = value;
                    }
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        Values.Add(key, value);
                    }
                }

                // Raised on every write, even when the value did not change or a blank write hit
                // an absent key.
                this.RaisePropertyChanged("Item");
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Clear raises no change notification, so bound views keep showing old values until an
        /// indexer write happens.
        /// </summary>
        internal void Clear()
        {
            this.Values.Clear();
        }
        #endregion
    }
}
