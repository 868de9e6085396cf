/*
 * Maps an electrode's raw integer ADC codes to physical values with one linear factor, and maps
 * physical values back to codes. The constructor stores the ranges and derives kRawToDouble and
 * ResolutionBits from them. Process subtracts the ground code and then scales. ProcessBack
 * divides, rounds and adds the ground code back. No shown member changes a setting after
 * construction, and Clone returns a field-by-field copy.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Domain.ComplexTypes
{
    public class ElectrodeAdcConverter
    {
        private readonly int logicMin;
        private readonly int logicMax;
        private readonly int logicGnd;
        private readonly decimal physicMin;
        private readonly decimal physicMax;
        private readonly UnitOfMeasure unitOfMeasure;
        private readonly decimal physicMinimumDC;
        private readonly decimal physicMaximumDC;

        private readonly double kRawToDouble;
        public double KRawToDouble {get { return kRawToDouble; } }
        public int ResolutionBits { get; private set; }

        public ElectrodeAdcConverter(int logicMin, int logicMax, int logicGnd, decimal physicMin, decimal physicMax, UnitOfMeasure unitOfMeasure, decimal physicMinimumDC, decimal physicMaximumDC)
        {
            this.logicMin = logicMin;
            this.logicMax = logicMax;
            this.logicGnd = logicGnd;
            this.physicMin = physicMin;
            this.physicMax = physicMax;
            this.unitOfMeasure = unitOfMeasure;
            this.physicMinimumDC = physicMinimumDC;
            this.physicMaximumDC = physicMaximumDC;
            // Counts the codes in the inclusive range as a 64-bit value, so logicMax - logicMin +
            // 1 cannot overflow int; for logicMin -32768 and logicMax 32767 this gives 65536.
            Int64 valuesRange = (Int64)logicMax - logicMin + 1;
            // Physical units per code step, divided in decimal and then cast to double: physicMin
            // -3200, physicMax 3200 and 65536 codes give 6400/65536 = 0.09765625. A zero code
            // count makes the decimal division throw DivideByZeroException.
            this.kRawToDouble = (double) ((physicMax - physicMin)/valuesRange);
            // The double returned by Base2.Log for the code count is truncated toward zero by the
            // int cast.
            this.ResolutionBits = (int) Base2.Log(valuesRange);
        }

        public int LogicMin { get { return logicMin; } }
        public int LogicMax { get { return logicMax; } }
        public int LogicGnd { get { return logicGnd; } }
        public decimal PhysicMin { get { return physicMin; } }
        public decimal PhysicMax { get { return physicMax; } }
        public UnitOfMeasure UnitOfMeasure { get { return unitOfMeasure; } }
        public decimal PhysicMinimumDC { get { return physicMinimumDC; } }
        public decimal PhysicMaximumDC { get { return physicMaximumDC; } }

        /// <summary>
        /// Subtracts logicGnd before scaling, so the ground code maps to 0.0 rather than to
        /// physicMin: with logicGnd 0 and factor 0.09765625, code 1024 gives 100.0. Returns a new
        /// array of the input's length, so an empty input gives an empty array.
        /// </summary>
        public double[] Process(int[] samples)
        {
            double[] result = new double[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                result[i] = (samples[i] - logicGnd) * this.kRawToDouble;
            }
            return result;
        }

        /// <summary>
        /// Inverse of Process: 100.0 / 0.09765625 = 1024, plus logicGnd 0, gives 1024. Math.Round
        /// uses its default round-half-to-even mode, and results are not clamped to
        /// logicMin..logicMax.
        /// </summary>
        public int[] ProcessBack(double[] data)
        {
            int[] result = new int[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = (int) Math.Round(data[i]/kRawToDouble) + logicGnd;
            }
            return result;
        }

        /// <summary>
        /// Every field is a value type or an enum, so the copy shares no state with the original.
        /// </summary>
        public ElectrodeAdcConverter Clone()
        {
            return this.MemberwiseClone() as ElectrodeAdcConverter;
        }
    }
}
