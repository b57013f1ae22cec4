using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyraLix.Logic.Validation
{
    /// <summary>
    /// Error messages keyed by field name, at most one message per field, exposed through the
    /// indexer so views can bind each field's message.
    /// </summary>
    public class ValidationErrors : ViewModelBase
    {
        private readonly Dictionary<string, string> validationErrors = new Dictionary<string, string>();

        /// <summary>
        /// Creates a new empty collection.
        /// </summary>
        public ValidationErrors()
        {
        }

        /// <summary>
        /// Gets a value indicating whether this collection is free of validation error messages.
        /// </summary>
        public bool IsValid { get { return this.validationErrors.Count < 1; } }

        /// <summary>
        /// Gets or sets the validation error message for the field identified by its name.
        /// </summary>
        /// <param name="fieldName">One field name that can be included in a validation error.</param>
        /// <returns>The error message describing the Validation Error, or an empty string if there is no error for this field.</returns>
        public string this[string fieldName]
        {
            // A field with no error reads as an empty string, never null, so bindings can show it
            // as is.
            get { return this.validationErrors.ContainsKey(fieldName) ? this.validationErrors[fieldName] : string.Empty; }
            // Setting a null or blank message removes the field's error; a non-blank message adds
            // or replaces it.
            set
            {
                if (this.validationErrors.ContainsKey(fieldName))
                {
                    if (string.IsNullOrWhiteSpace(value))
                        this.validationErrors.Remove(fieldName);
                    else
                        this.validationErrors[fieldName] = value;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(value))
                        this.validationErrors.Add(fieldName, value);
                }
                // Raised after every set, even when nothing changed, so bound fields and IsValid
                // refresh.
                RaisePropertyChanged("Item");
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Clears the current collection, removing all error messages.
        /// </summary>
        public void Clear()
        {
            // Cannot enumerate this.validationErrors collection and modify it in the same foreach, so a copy is required.
            var fieldNames = new string[this.validationErrors.Count];
            // Each field is cleared through the indexer so a change notification is raised for
            // every removal.
            this.validationErrors.Keys.CopyTo(fieldNames, 0);
            foreach (string fieldName in fieldNames)
                this[fieldName] = string.Empty;
        }
    }
}
