/*
 * Adapts a user-defined method from the settings data model into a wipe method. Its name and
 * description are read through from that model. Setup registers each configured step with the
 * shredder, in the order the steps are listed.
 */
using System;
using SettingsConfiguration.MethodConfigure;
using ShredderCOM.net;
using ShredderComInterop.Misc;
using SettingsConfiguration.DataModel;

namespace ShredderComInterop.Wiper
{
    public class CustomWipeMethod : WipeMethod
    {
        public Methods DataModelMethod { get; set; }
        
        public override void Setup(IShredder shredder)
        {
            foreach (WipeStep wipeStep in this.DataModelMethod.WipeSteps)
            {
                try
                {
                    if (wipeStep.IsRandomStep)
                    {
                        shredder.AddRandomSequenceStep();
                    }
                    else
                    {
                        // A step that is not random is read as a PatternWipeStep, and its pattern
                        // is passed to the shredder. The call's result code goes to
                        // HandleErrorResult.
                        ExceptionHelper.HandleErrorResult( shredder.AddPatternStep((wipeStep as PatternWipeStep).Pattern));
                    }
                }
                catch (Exception ex)
                {
                    // Each step is caught on its own inside the loop, so a failing step is
                    // reported without skipping the steps after it.
                    ExceptionHelper.Show(ex);
                }
            }
        }

        public override string Name
        {
            get
            {
                return this.DataModelMethod.Name;
            }
        }

        public override string Description
        {
            get
            {
                return this.DataModelMethod.Desciption;
            }
        }
    }
}
