// Stand-in for Easy Movie Texture's MediaPlayerCtrl: opens the MP4, takes its length from the mvhd box, and plays on the engine clock without decoding frames.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public string m_strFileName;

	float length;
	float position;
	bool isPlaying;
	Texture2D videoTexture;

	void Start()
	{
		Play();
	}

	void Update()
	{
		if (!isPlaying) return;
		position = Mathf.Min(length, position + Time.deltaTime);
		if (position >= length) isPlaying = false;
	}

	/// <summary>Relative names are read under StreamingAssets; a file without a length never plays.</summary>
	void Play()
	{
		string path = m_strFileName;
		if (!string.IsNullOrEmpty(path) && !Path.IsPathRooted(path)) path = Path.Combine(Application.streamingAssetsPath, path);
		length = string.IsNullOrEmpty(path) || !File.Exists(path) ? 0 : ReadLength(path);
		if (length <= 0)
		{
			Debug.LogError("MediaPlayerCtrl: cannot play " + path);
			return;
		}
		Debug.Log("MediaPlayerCtrl: playing " + path + " (" + length + " s)");
		position = 0;
		isPlaying = true;
		videoTexture = new Texture2D(16, 16);
	}

	public void Stop() { isPlaying = false; }
	public bool playing() { return isPlaying; }
	public float playPercentage() { return length > 0 ? position / length : 0; }
	public Texture2D GetVideoTexture() { return videoTexture; }

	/// <summary>Walks the top-level boxes to moov, then its children to mvhd: duration / timescale in seconds.</summary>
	static float ReadLength(string path)
	{
		using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
		{
			long end = reader.BaseStream.Length;
			while (reader.BaseStream.Position + 8 <= end)
			{
				long start = reader.BaseStream.Position;
				long size = ReadUInt(reader, 4);
				string type = Encoding.ASCII.GetString(reader.ReadBytes(4));
				if (size == 1) size = ReadUInt(reader, 8);
				else if (size == 0) size = end - start;
				if (type == "moov")
				{
					end = start + size;
					continue;
				}
				if (type == "mvhd")
				{
					int version = reader.ReadByte();
					reader.ReadBytes(3 + (version == 1 ? 16 : 8));
					long timescale = ReadUInt(reader, 4);
					long duration = ReadUInt(reader, version == 1 ? 8 : 4);
					return timescale > 0 ? (float)duration / timescale : 0;
				}
				if (size < 8) break;
				reader.BaseStream.Position = start + size;
			}
		}
		return 0;
	}

	static long ReadUInt(BinaryReader reader, int bytes)
	{
		long v = 0;
		for (int i = 0; i < bytes; i++) v = (v << 8) | reader.ReadByte();
		return v;
	}
}
