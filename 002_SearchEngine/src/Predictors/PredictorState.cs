/*
 * Holds predictor settings and buffers as plain mutable fields with no methods, used directly by
 * code in the assembly. The constructor allocates seven zero-filled arrays at fixed sizes: Gains
 * 6, Offsets 14, Steps 10, Indices 14, Ranks 10, Levels 12 and Spectrum 12. Scalars and flags
 * start at their defaults.
 */
using System.Data.SqlClient;

namespace Predictors
{
	internal class PredictorState
	{
		internal double[] Gains;

		internal bool IsLocked;

		internal int[] Offsets;

		internal int Depth;

		internal int[] Steps;

		internal int Phase;

		internal int[] Indices;

		internal int Limit;

		internal int[] Ranks;

		internal int Order;

		internal double Rate;

		internal int Window;

		internal int Count;

		internal double Bias;

		internal bool IsEnabled;

		internal double Threshold;

		internal bool IsActive;

		internal double[] Levels;

		internal int Shift;

		internal double[] Spectrum;

		internal int Stride;

		internal bool IsMuted;

		internal bool IsReversed;

		internal double Decay;

		internal int Frames;

		internal double Scale;

		internal int Taps;

		internal int Bits;

		internal double Gain;

		internal bool IsStereo;

		internal double Offset;

		internal bool IsSilent;

		public PredictorState()
		{
			Gains = new double[6];
			Offsets = new int[14];
			Steps = new int[10];
			Indices = new int[14];
			Ranks = new int[10];
			Levels = new double[12];
			Spectrum = new double[12];
		}
	}
}
