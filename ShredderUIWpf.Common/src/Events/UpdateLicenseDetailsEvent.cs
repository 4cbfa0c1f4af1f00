/*
 * Defines a struct of license state, try count, key and expiry date, and a Prism aggregator event
 * that carries it.
 */
using System;
using Microsoft.Practices.Prism.Events;
using ShredderComInterop.Wiper;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// As a struct, it passes by value, so each receiver gets its own copy.
    /// </summary>
    public struct LicenseDetails
    {
        public LicenseState State { get; set; }
        public int TryCount { get; set; }
        public string LicenseKey { get; set; }
        public DateTime ExpireDate { get; set; }
    }

    public class UpdateLicenseDetailsEvent : CompositePresentationEvent<LicenseDetails>
    {
    }
}
