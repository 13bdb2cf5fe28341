/*
 * Holds one sample: an id, compression and ventilation values with their rates, a hands flag and a
 * timestamp. The properties are set only by the internal constructor, so other assemblies get
 * instances through ManekenDataFactory.
 */
using System;


namespace Bravora.Domain
{
	public class ManekenData
	{
		public int Id { get; private set; }
		public int Compression { get; private set; }
		public int CompressionRate { get; private set; }
		public float VentilationRate { get; private set; }
		public bool Hands { get; private set; }
		public int Ventilation { get; private set; }
		public DateTime DateTime { get; private set; }


		internal ManekenData(int id, int compression, int compressionRate, int ventilation, float ventilationRate, bool hands, DateTime date)
		{
			Id = id;
			Compression = compression;
			CompressionRate = compressionRate;
			Hands = hands;
			Ventilation = ventilation;
			VentilationRate = ventilationRate;
			DateTime = date;
		}

		public override string ToString()
		{
			// Only compression and ventilation appear in the text.
			return $"Compress - {Compression} || Vent - {Ventilation}";
		}
	}
}
