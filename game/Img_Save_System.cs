/*
 * Writes image bytes to a file and reads a file back into a byte array, either under Unity's
 * persistent data path or under a fixed sdcard directory. Saves write the bytes one at a time
 * through a BinaryWriter, and loads read as many bytes as the file is long.
 */
using UnityEngine;
using System.IO;

public class Img_Save_System {

	public void save_img_to_memory(byte[] img, string filename, bool is_sdcard){
		{ 
			
			// On this branch the filename argument is not used: the bytes always go to a file
			// named face, any earlier one is deleted first, and the byte count is also kept in
			// PlayerPrefs.
			if(!is_sdcard){
				if(File.Exists(Application.persistentDataPath + "/face"))
				{
					File.Delete(Application.persistentDataPath + "/face");
				}
				PlayerPrefs.SetInt("img_byte_length", img.Length);
				FileStream fs = new FileStream(Application.persistentDataPath + "/face", FileMode.Create);
				BinaryWriter writer = new BinaryWriter(fs);

				for(int i=0;i<img.Length;i++)
				{
					writer.Write(img[i]);
				}
				writer.Close();
				fs.Close();
			}else
			{
				// Errors on the sdcard branch are only printed and never reach the caller, while
				// errors on the other branch propagate.
				try{
					FileStream myFile = new FileStream("/mnt/sdcard/" + filename, FileMode.Create);
					BinaryWriter bw = new BinaryWriter(myFile);

					for(int i=0;i<img.Length;i++)
					{
						bw.Write(img[i]);
					}
					bw.Close();
					myFile.Close();
				}catch(System.Exception e)
				{
					MonoBehaviour.print(e + " Writing Error for sdcard!!");
				}
			}
			 
			
		}
	}

	public byte[] load_memory_to_img(string img_name, bool is_sdcard)
	{
		FileStream fileStream;
		// FileMode.Open throws if the file does not exist, so the caller gets the exception.
		if(!is_sdcard){
			fileStream = new FileStream(Application.persistentDataPath + "/" + img_name, FileMode.Open, FileAccess.Read);
		}else
		{
			fileStream = new FileStream("/mnt/sdcard/" + img_name, FileMode.Open, FileAccess.Read);
		}

		byte[] data = new byte[fileStream.Length];
		BinaryReader reader = new BinaryReader(fileStream);
		for(int i=0;i<fileStream.Length;i++)
		{
			data[i] = reader.ReadByte();
		}
		reader.Close();
		return data;
	}
}
