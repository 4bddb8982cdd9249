/*
 * Reads the first 64 bytes of the first video in the VideoDatabase on the same object and logs
 * them as text, one character per byte, with zero bytes left out.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class MediaCreatedDate : MonoBehaviour
{
    public VideoDatabase videoDatabase;

    // Start is called before the first frame update
    void Start()
    {
        videoDatabase = GetComponent<VideoDatabase>();

        BinaryReader br;
        // The videos list needs at least one entry when Start runs.
        string filename = videoDatabase.videos[0].videoPath;
        br = new BinaryReader(new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        br.BaseStream.Seek(0, SeekOrigin.Begin);
        byte[] data = br.ReadBytes(64);
        br.Close();

        // BitConverter gives hyphen-separated hex pairs, such as 4A-0F-00, and ConvertToString
        // splits them back into separate byte values.
        string result = System.BitConverter.ToString(data);

        ConvertToString(result);

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void ConvertToString(string hex)
    {
        var stringBuilder = new StringBuilder();

        foreach (var piece in hex.Split('-'))
        {
            // Each pair becomes the code point with the same number, so 41 gives 'A'.
            int number = System.Convert.ToInt32(piece, 16);
            string convertToString = char.ConvertFromUtf32(number);
            if(number != 0)
                stringBuilder.Append(convertToString);
        }

        Debug.Log(stringBuilder.ToString());
    }
}
