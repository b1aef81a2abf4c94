/*
 * Registers a single sensor type named TLD and ties it, through the ResultsType attribute, to
 * TldResult as the shape of its results.
 */
namespace QualaNor.SensorTypes.Tld {

    using System;

    using QualaNor.SensorTypes.Attributes;

    [ResultsType(typeof(TldResult))]
    public class TldSensorType : SensorTypeRegistration {

        private readonly SensorType[] sensorTypes = {
                                                        new SensorType {
                                                                           ID = new Guid("95702A6A-5226-4896-B855-3AF7AA4B68FD"),
                                                                           Name = "TLD",
                                                                           DisplayName = "TLD",
                                                                           Type = typeof(TldSensorType)
                                                                       }
                                                    };


        /// <summary>
        /// Returns the same array instance on each call, so a caller that writes into it changes
        /// what later calls see.
        /// </summary>
        public override SensorType[] SensorTypes => this.sensorTypes;

    }

}
