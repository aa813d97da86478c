using System;
using System.Text;

/// <summary>
/// Reads the 16-bit PCM WAV (mono or stereo) that NAudioPlayer writes in memory into float samples
/// in -1..1, for NAudioPlayer to build an AudioClip from the left channel.
/// </summary>
public class WAV {

	public float[] LeftChannel { get; private set; }
	/// <summary>Samples per channel.</summary>
	public int SampleCount { get; private set; }
	public int Frequency { get; private set; }

	public WAV (byte[] wav) {
		int channelCount = 0;
		// Walks the chunks after the RIFF header up to the data; each is an id, a size and the
		// data, padded to even.
		int pos = 12;
		while(Encoding.ASCII.GetString(wav, pos, 4) != "data") {
			int size = BitConverter.ToInt32(wav, pos + 4);
			if(Encoding.ASCII.GetString(wav, pos, 4) == "fmt ") {
				channelCount = BitConverter.ToInt16(wav, pos + 10);
				Frequency = BitConverter.ToInt32(wav, pos + 12);
			}
			pos += 8 + size + (size & 1);
		}

		// Frames hold one signed little-endian 16-bit sample per channel, left first.
		SampleCount = BitConverter.ToInt32(wav, pos + 4) / (2 * channelCount);
		LeftChannel = new float[SampleCount];
		for(int i = 0; i < SampleCount; i++) {
			LeftChannel[i] = BitConverter.ToInt16(wav, pos + 8 + i * 2 * channelCount) / 32768f;
		}
	}

	public override string ToString () {
		return string.Format("[WAV: SampleCount={0}, Frequency={1}]", SampleCount, Frequency);
	}
}
