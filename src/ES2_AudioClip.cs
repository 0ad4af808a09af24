/*
 * Serializes Unity AudioClips for the ES2 save system by writing a property count, then the name,
 * sample length, channel count, frequency and interleaved sample data, and rebuilds the clip from
 * the same order on read.
 */
using UnityEngine;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class ES2_AudioClip : ES2Type
{
	public ES2_AudioClip() : base( typeof(AudioClip) )
	{
		key = 25;	
	}


	public override void Write(object data, ES2Writer writer )
	{
		AudioClip clip = (AudioClip) data;
		
		writer.writer.Write( (byte) 5 ); //propertyCount
		
		// The buffer holds every channel's samples: 1000 samples in stereo needs 2000 floats.
		float[] samples = new float[ clip.samples * clip.channels ];
        clip.GetData(samples, 0);
		
		writer.writer.Write( clip.name );
		writer.writer.Write( clip.samples );
		writer.writer.Write( clip.channels );
		writer.writer.Write( clip.frequency );
		writer.Write( samples );
	}


	public override object Read(ES2Reader reader )
	{
		AudioClip clip = null;
		
		string clipname = "";
		int samples = 0;
		int channels = 0;
		int frequency = 0;
		
		int propertyCount = reader.reader.ReadByte();
		// Fields are read by index in write order; the clip is only created at index 4, so a
		// stored count below 5 returns null.
		for( int i = 0; i < propertyCount; i++ )
		{
			switch( i )
			{
				case 0:
				clipname = reader.reader.ReadString();
				break;

				case 1:
				samples = reader.reader.ReadInt32();
				break;

				case 2:
				channels = reader.reader.ReadInt32();
				break;

				case 3:
				frequency = reader.reader.ReadInt32();
				break;

				case 4: // Data							
				clip = AudioClip.Create( clipname, samples, channels, frequency, false, false ); 
				var data = reader.ReadArray<float>( new ES2_float() );				
				clip.SetData( data , 0 );
				break;

				default:				
				return clip;
			}
		}
		
		return clip;
	}
}
