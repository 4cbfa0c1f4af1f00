namespace ShredderComInterop.Misc {
    /// <summary>
    /// An entry whose share of a whole is given by its weight.
    /// </summary>
    public interface IWeightEntity {

        double Weight { get; }

    }

}
