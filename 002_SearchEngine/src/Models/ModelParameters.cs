/*
 * Holds a model's parameters as plain fields with no behaviour, read and written directly by code
 * in the assembly. The constructor only allocates Coefficients with 6 zeroed slots and Residuals
 * with 4, so every other field keeps its default.
 */
using System;
using BinaryReading;

namespace Models
{
	internal class ModelParameters
	{
		internal int RowCount;

		internal int ColumnCount;

		internal int Rank;

		internal int Iterations;

		internal int Mode;

		internal int Chunk;

		internal int Period;

		internal int Stage;

		internal double Tempo;

		internal double Pitch;

		internal double Energy;

		internal int Width;

		internal int Height;

		internal double[] Coefficients;

		internal bool IsDamped;

		internal int Index;

		internal double[] Residuals;

		internal double Ratio;

		internal int Samples;

		internal int Cycles;

		internal int Delay;

		internal int Lag;

		internal int Origin;

		internal int Span;

		internal int Anchor;

		internal int Bound;

		internal int Extent;

		internal int Margin;

		public ModelParameters()
		{
			Coefficients = new double[6];
			Residuals = new double[4];
		}
	}
}
