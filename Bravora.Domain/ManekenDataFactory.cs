/*
 * Turns a byte packet of at least six bytes into a ManekenData, scaling compression and
 * ventilation by the configured coefficients and stamping it with the local time of parsing;
 * CreateDirectData builds one from ready values instead.
 */
using System;


namespace Bravora.Domain
{
	public class ManekenDataFactory
	{
		private readonly double compressionCoef;
		private readonly double ventilationCoef;
		private readonly int compressionNoise;


		public ManekenDataFactory(double compressionCoef, double ventilationCoef, int compressionNoise)
		{
			this.compressionCoef = compressionCoef;
			this.ventilationCoef = ventilationCoef;
			this.compressionNoise = compressionNoise;
		}


		public static ManekenData CreateDirectData(int id, int compression, int compressionRate, int ventilation, float ventilationRate, bool hands, DateTime date)
		{
			return new ManekenData(id, compression, compressionRate, ventilation, ventilationRate, hands, date);
		}

		public ManekenData CreateData(byte[] bytes)
		{
			var id = bytes[0];
			var compression = CalculateCompression(bytes);
			var compressionRate = Convert.ToInt32(bytes[2]);
			// An odd byte 5 sets the hands flag.
			var hands = bytes[5] % 2 != 0;
			// Ventilation is kept only when compression is 0, so at most one of the two is
			// nonzero.
			var ventilation = compression != 0 ? 0 : Convert.ToInt32(bytes[3] * ventilationCoef);
			// For example, a byte of 50 gives 50 * 20 / 1000 = 1.0.
			var ventilationRate = Convert.ToInt32(bytes[4]) * 20 / 1000f;
			var dateTime = DateTime.Now;

			return new ManekenData(id, compression, compressionRate, ventilation, ventilationRate, hands, dateTime);
		}

		private int CalculateCompression(byte[] bytes)
		{
			// A scaled ventilation of 400 or more forces compression to 0; otherwise raw
			// compression below the noise level also reads as 0.
			if (bytes[3] * ventilationCoef >= 400)
			{
				return 0;
			}

			return bytes[1] < compressionNoise ? 0 : Convert.ToInt32(bytes[1] * compressionCoef);
		}
	}
}
