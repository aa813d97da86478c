using System;
using System.Text;

/// <summary>
/// Reads a RIFF WAV file held in memory (8-bit or 16-bit PCM, mono or stereo) into float samples
/// in -1..1, one array per channel, for NAudioPlayer to build an AudioClip from.
/// </summary>
public class WAV {

	public float[] LeftChannel { get; private set; }
	/// <summary>Null for mono.</summary>
	public float[] RightChannel { get; private set; }
	public int ChannelCount { get; private set; }
	/// <summary>Samples per channel.</summary>
	public int SampleCount { get; private set; }
	public int Frequency { get; private set; }

	public WAV (byte[] wav) {
		if(wav == null || wav.Length < 12 || Encoding.ASCII.GetString(wav, 0, 4) != "RIFF" || Encoding.ASCII.GetString(wav, 8, 4) != "WAVE") {
			throw new ArgumentException("Not a RIFF WAVE file");
		}

		int bitsPerSample = 0;
		int dataStart = -1, dataLength = 0;
		// Walks the chunks after the header; each is an id, a size and the data, padded to even.
		int pos = 12;
		while(pos + 8 <= wav.Length) {
			string id = Encoding.ASCII.GetString(wav, pos, 4);
			int size = BitConverter.ToInt32(wav, pos + 4);
			int body = pos + 8;
			if(size < 0 || size > wav.Length - body) {
				// A size left unfinished by a streaming writer: take what is there.
				size = wav.Length - body;
			}
			if(id == "fmt ") {
				int format = BitConverter.ToInt16(wav, body);
				if(format != 1 && format != -2) { // PCM, or WAVE_FORMAT_EXTENSIBLE (0xFFFE)
					throw new NotSupportedException("Only PCM WAV is supported (format " + format + ")");
				}
				ChannelCount = BitConverter.ToInt16(wav, body + 2);
				Frequency = BitConverter.ToInt32(wav, body + 4);
				bitsPerSample = BitConverter.ToInt16(wav, body + 14);
			} else if(id == "data") {
				dataStart = body;
				dataLength = size;
				break;
			}
			pos = body + size + (size & 1);
		}
		if(ChannelCount <= 0 || dataStart < 0) {
			throw new ArgumentException("WAV without fmt or data chunk");
		}
		if(bitsPerSample != 8 && bitsPerSample != 16) {
			throw new NotSupportedException("Only 8-bit and 16-bit WAV is supported (" + bitsPerSample + " bits)");
		}

		int bytesPerSample = bitsPerSample / 8;
		SampleCount = dataLength / (bytesPerSample * ChannelCount);
		LeftChannel = new float[SampleCount];
		RightChannel = ChannelCount > 1 ? new float[SampleCount] : null;

		for(int i = 0; i < SampleCount; i++) {
			int frame = dataStart + i * bytesPerSample * ChannelCount;
			LeftChannel[i] = ReadSample(wav, frame, bytesPerSample);
			if(RightChannel != null) {
				RightChannel[i] = ReadSample(wav, frame + bytesPerSample, bytesPerSample);
			}
		}
	}

	// 16-bit samples are signed little-endian; 8-bit ones are unsigned around 128.
	static float ReadSample (byte[] wav, int offset, int bytesPerSample) {
		if(bytesPerSample == 2) {
			return BitConverter.ToInt16(wav, offset) / 32768f;
		}
		return (wav[offset] - 128) / 128f;
	}

	public override string ToString () {
		return string.Format("[WAV: LeftChannel={0}, RightChannel={1}, ChannelCount={2}, SampleCount={3}, Frequency={4}]",
			LeftChannel, RightChannel, ChannelCount, SampleCount, Frequency);
	}
}
