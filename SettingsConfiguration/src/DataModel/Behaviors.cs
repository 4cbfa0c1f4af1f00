/*
 * Declares three behaviors, Do, Ask and Skip, with missing-XML-comment warnings suppressed.
 */
#pragma warning disable 1591

namespace SettingsConfiguration.DataModel
{
    public enum Behaviors { Do, Ask, Skip }
}

#pragma warning restore 1591
