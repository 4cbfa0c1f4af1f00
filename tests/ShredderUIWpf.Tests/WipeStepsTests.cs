/*
 * Checks that PatternWipeStep keeps its byte Pattern and its bit collection PatternAsCollection in
 * step in both directions, and checks the hex text that ToString gives. Bit k of the collection is
 * bit k % 8 of byte k / 8, least significant first. RandomSequenceWipeStep is checked for its text
 * and its random flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SettingsConfiguration.CustomMethodConfigure;
using SettingsConfiguration.MethodConfigure;
using Xunit;

namespace ShredderUIWpf.Tests
{
    public class WipeStepsTests
    {
        [Fact]
        public void PatternPassIsBuiltFromItsBitsAndShownInHex()
        {
            var step = new PatternWipeStep();
            foreach (var bit in new[] { true, false, true, false, false, false, false, false, true, true })
                step.AddBitToCollection(bit);

            // Ten bits fill two bytes, least significant bit first; the unused high bits stay zero.
            Assert.Equal(new byte[] { 0x05, 0x03 }, step.Pattern);
            // Each byte is written as two hex digits, with a space before each byte and one at the
            // end.
            Assert.Equal(" 05 03 ", step.ToString());
            Assert.True(step.HaveChanges);
            Assert.False(step.IsRandomStep);

            // Editing a bit in place rebuilds the pattern: clearing bit 0 of 0x05 gives 0x04.
            step.PatternAsCollection[0].Value = false;
            Assert.Equal(new byte[] { 0x04, 0x03 }, step.Pattern);
            Assert.Equal(" 04 03 ", step.ToStringProperty);
        }

        [Fact]
        public void SettingPatternRebuildsTheBitsAndCutsLongTextWithAnEllipsis()
        {
            var step = new PatternWipeStep { Pattern = new byte[] { 0x01, 0xFF, 0, 0, 0, 0, 0xAB } };

            // 7 bytes give 56 bits. Bit 0 comes from 0x01's low bit, which is set; bit 1 is clear.
            Assert.Equal(56, step.PatternAsCollection.Count);
            Assert.True(step.PatternAsCollection[0].Value);
            Assert.False(step.PatternAsCollection[1].Value);
            // The text stops after five bytes and ends with " ... ".
            Assert.Equal(" 01 FF 00 00 00 ... ", step.ToString());

            // Setting bit 1 turns 0x01 into 0x03.
            step.ReplaceBitAtIndex(true, 1);
            Assert.Equal(0x03, step.Pattern[0]);
        }

        [Fact]
        public void AssignedBitCollectionRebuildsThePatternOnEachEdit()
        {
            var step = new PatternWipeStep();
            // Assigning a new collection rebuilds the pattern from it. A single set bit gives
            // 0x01.
            step.PatternAsCollection = new ObservableCollection<SmartBool> { new SmartBool { Value = true } };
            Assert.Equal(new byte[] { 0x01 }, step.Pattern);
            Assert.True(step.HaveChanges);

            step.AddBitToCollection(true);
            // The appended bit becomes bit 1, giving 0x03; clearing bit 0 then gives 0x02.
            Assert.Equal(new byte[] { 0x03 }, step.Pattern);
            step.PatternAsCollection[0].Value = false;
            Assert.Equal(new byte[] { 0x02 }, step.Pattern);
            Assert.Equal(" 02 ", step.ToString());
        }

        [Fact]
        public void RandomPassReadsItsTextFromTheResources()
        {
            WipeStep step = new RandomSequenceWipeStep();

            Assert.True(step.IsRandomStep);
            Assert.Equal("Random", step.ToString());
        }
    }
}
