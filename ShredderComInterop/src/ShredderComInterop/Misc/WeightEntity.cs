/*
 * Pairs a value with a numeric weight, which defaults to 1.
 */
using ShredderComInterop.Misc;

namespace ShredderComInterop.Misc {
    public class WeightEntity<T> : IWeightEntity {

        public WeightEntity(T data) : this(data, 1) { }

        public WeightEntity(T data, double weight) {
            Data = data;
            Weight = weight;
        }

        /// <summary>
        /// Lets a bare T be passed where a WeightEntity&lt;T&gt; is expected, giving it weight 1.
        /// </summary>
        public static implicit operator WeightEntity<T>(T data) {
            return new WeightEntity<T>(data);
        }

        public T Data { get; private set; }

        public double Weight { get; private set; }

    }

}
