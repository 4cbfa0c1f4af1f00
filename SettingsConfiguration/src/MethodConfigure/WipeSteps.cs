using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using SettingsConfiguration.CustomMethodConfigure;
using SettingsConfiguration.Properties;
using System.Collections.ObjectModel;

namespace SettingsConfiguration.MethodConfigure
{
    // EFFECTS: Defines abstract base for storage of wipe steps
    public abstract class WipeStep : INotifyPropertyChanged
    {
        // EFFECTS: Sets this particular type of step is random
        public abstract bool IsRandomStep { get; }

        // EFFECTS: Exposes the to string method as a property
        public string ToStringProperty
        {
            get
            {
                // This lets bindings show the hex text, and InvalidateHex raises the change for
                // it.
                return ToString();
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }


        }
        #endregion
    }

    // EFFECTS: Defines class for random sequences inheriting
    // from wipestep class
    public class RandomSequenceWipeStep : WipeStep
    {
        public override bool IsRandomStep
        {
            get { return true; }
        }

        public override string ToString()
        {
            return SettingsConfiguration.Properties.Resources.Random;
        }
    }


    // EFFECTS: Defines class for pattern sequences inheriting
    // from wipestep class
    public class PatternWipeStep : WipeStep
    {
        /// <summary>
        /// Starts empty so ToString works before any pattern is set.
        /// </summary>
        private byte[] _pattern = new byte[0];
        const int MIN_SIZE = 1; // How many bytes should at least be there in an integer node
        const int MAX_SIZE = 4096; // How many bytes should at most there be in an integer node
        /// <summary>
        /// A 7-byte pattern shows its first 5 bytes followed by the ellipsis.
        /// </summary>
        const int MAX_SHOWN = 5; // How many first bytes should be shown in the output string
        // if there is more - an ellipsis will be shown
        const string SPACE = " "; // How bytes will be separated from each other
        const string ELLIPSIS = "... "; // Will be shown if pattern is longer than MAX_SHOWN
        private ObservableCollection<SmartBool> _patternAsCollection;

        public PatternWipeStep()
        {
            // Starts false. Any later edit to the pattern or its bits sets it to true.
            HaveChanges = false;
            _patternAsCollection = new ObservableCollection<SmartBool>();
            PatternAsCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PatternAsCollection_CollectionChanged);
        }

        // EFFECTS: Sets the pattern
        public byte[] Pattern
        {
            get { return _pattern; }
            set
            {
                _pattern = value;
                SendPropertyChanged("Pattern");
            }
        }
        public ObservableCollection<SmartBool> PatternAsCollection
        {
            get { return _patternAsCollection; }
            set
            {
                _patternAsCollection = value;
                // The new collection and its bits get the handlers that rebuild the bytes on each
                // edit, as the collection built from Pattern has. The new bits are a change too.
                _patternAsCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PatternAsCollection_CollectionChanged);
                foreach (var bit in _patternAsCollection)
                    bit.PropertyChanged += new PropertyChangedEventHandler(smartBool_PropertyChanged);
                SendPropertyChanged("PatternAsCollection");
                InvalidateHex();
                HaveChanges = true;
            }
        }

        // EFFECTS: Sets this particular type of step is not random
        public override bool IsRandomStep
        {
            get { return false; }
        }

        // EFFECTS: Defines class-wide string format for pattern
        // it is hexadecimal representation
        string formatPattern
        {
            get
            {
                // Each byte becomes two uppercase hex digits followed by a space. For example,
                // {0x0A, 0xFF} gives " 0A FF ".
                string result = SPACE;
                for (int i = 0; i < Math.Min(Pattern.Length, MAX_SHOWN); ++i)
                    result += String.Format("{0:X02}{1}", _pattern[i], SPACE);
                if (Pattern.Length > MAX_SHOWN)
                    result += ELLIPSIS;
                return result;
            }
        }
        /// <summary>
        /// Czy wzorzec został zmieniony. true - tak false - nie
        /// </summary>
        public bool HaveChanges
        {
            get;
            set;
        }



        // EFFECTS: Overriden form of class to string method
        // shows pattern in hexadecimal notation
        public override string ToString()
        {
            return formatPattern;
        }

        /// <summary>
        /// Setting Pattern rebuilds the bit collection in BitArray order, least significant bit of
        /// each byte first, so 0x01 gives true followed by seven false.
        /// </summary>
        protected override void SendPropertyChanged(string propertyName)
        {
            base.SendPropertyChanged(propertyName);
            if (propertyName == "Pattern")
            {
                _patternAsCollection = new ObservableCollection<SmartBool>();
                if (Pattern != null)
                {
                    foreach (bool bit in new BitArray(Pattern))
                    {
                        AddBitToCollection(bit);
                    }
                }
                // The handler is attached only after the collection is filled, so adding bits does
                // not recompute the bytes once per bit.
                PatternAsCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PatternAsCollection_CollectionChanged);
                // This call comes back through the else branch into ToBytes, which rebuilds
                // _pattern from the bits just added.
                SendPropertyChanged("PatternAsCollection");
                InvalidateHex();
                // Set even when the new bytes equal the old ones.
                HaveChanges = true;
            }
            else
            {
                if (propertyName == "PatternAsCollection")
                {

                    // Assigning a new bit collection recomputes the bytes from its bits.
                    ToBytes();
                }
            }
        }

        /// <summary>
        /// Gives an empty collection without raising any events. _pattern keeps its bytes until the
        /// next bit edit.
        /// </summary>
        public void ResetPatternAsCollection()
        {
            _patternAsCollection = new ObservableCollection<SmartBool>();
            PatternAsCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(PatternAsCollection_CollectionChanged);
        }
        public void AddBitToCollection(bool bit)
        {
            SmartBool smartBool = new SmartBool();
            smartBool.Value = bit;
            // Toggling one bit then rebuilds the bytes and refreshes the hex text.
            smartBool.PropertyChanged += new PropertyChangedEventHandler(smartBool_PropertyChanged);
            PatternAsCollection.Add(smartBool);
        }

        void smartBool_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                ToBytes();
                InvalidateHex();
                HaveChanges = true;
            }
        }

        private void ToBytes()
        {
            // The byte count is rounded up, so 10 bits give 2 bytes. Unused high bits of the last
            // byte stay zero.
            _pattern = new byte[(PatternAsCollection.Count % 8 == 0 ? 0 : 1) + PatternAsCollection.Count / 8];
            new BitArray((from b in PatternAsCollection select b.Value).ToArray()).CopyTo(_pattern, 0);
        }

        void PatternAsCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ToBytes();
            InvalidateHex();
            HaveChanges = true;
        }


        // EFFECTS: Refreshes visible pattern
        public void InvalidateHex()
        {
            SendPropertyChanged("ToStringProperty");
        }


        /// <summary>
        /// Replacing an item raises CollectionChanged, which rebuilds the bytes. i must lie from 0
        /// to Count - 1.
        /// </summary>
        public void ReplaceBitAtIndex(bool bit, int i)
        {
            SmartBool smartBool = new SmartBool();
            smartBool.Value = bit;
            smartBool.PropertyChanged += new PropertyChangedEventHandler(smartBool_PropertyChanged);
            PatternAsCollection[i] = smartBool;
        }
    }
}
