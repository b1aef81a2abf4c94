/*
 * Storage shape for averaged data: the base adds a sample count and a period to Measurement. The
 * generic form holds minimum, average and maximum values of the sensor's own measurement type,
 * matching the storage type AverageHandler sets up.
 */
using System;
using Newtonsoft.Json;
using QualaNor.Providers;
using QualaNor.SensorTypes.Models;
using QualaNor.TableStorage;

namespace QualaNor.Core.Handlers.Averaging
{
    public abstract class AverageMeasurement : Measurement
    {
        public int Count { get; set; }

        public TimeSpan Period { get; set; }

    }

    public class AverageMeasurement<T> : AverageMeasurement
        where T : Measurement
    {
        public AverageMeasurement()
        {
        }

        public AverageMeasurement(T min, T ave, T max)
        {
            Minimum = min;
            Average = ave;
            Maximum = max;
        }

        public T Minimum { get; set; }

        public T Average { get; set; }

        public T Maximum { get; set; }
    }
}
