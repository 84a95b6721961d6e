// Stand-in for the CLZF2 LZF compression class the game ships as a plugin (no served package
// does LZF). Real LZF: literal runs and back references, as liblzf writes them.
using System;
using System.Collections.Generic;

public static class CLZF2
{
    const int MaxLiteral = 32;
    const int MaxOffset = 8192;
    const int MaxMatch = 264;
    const int HashBits = 14;

    public static byte[] Compress(byte[] input)
    {
        List<byte> output = new List<byte>(input.Length + input.Length / MaxLiteral + 1);
        int[] table = new int[1 << HashBits];
        for (int k = 0; k < table.Length; k++)
        {
            table[k] = -1;
        }
        int literalStart = 0;
        int i = 0;
        while (i + 2 < input.Length)
        {
            int hash = (int)((uint)(input[i] << 16 | input[i + 1] << 8 | input[i + 2]) * 2654435761u >> (32 - HashBits));
            int reference = table[hash];
            table[hash] = i;
            if (reference >= 0 && i - reference <= MaxOffset && input[reference] == input[i] && input[reference + 1] == input[i + 1] && input[reference + 2] == input[i + 2])
            {
                AddLiterals(output, input, literalStart, i);
                int length = 3;
                int max = Math.Min(input.Length - i, MaxMatch);
                while (length < max && input[reference + length] == input[i + length])
                {
                    length++;
                }
                int offset = i - reference - 1;
                int code = length - 2;
                if (code < 7)
                {
                    output.Add((byte)(code << 5 | offset >> 8));
                }
                else
                {
                    output.Add((byte)(7 << 5 | offset >> 8));
                    output.Add((byte)(code - 7));
                }
                output.Add((byte)offset);
                i += length;
                literalStart = i;
            }
            else
            {
                i++;
            }
        }
        AddLiterals(output, input, literalStart, input.Length);
        return output.ToArray();
    }

    public static byte[] Decompress(byte[] input)
    {
        List<byte> output = new List<byte>(input.Length * 2);
        int i = 0;
        while (i < input.Length)
        {
            int control = input[i++];
            if (control < MaxLiteral)
            {
                for (int n = 0; n <= control; n++)
                {
                    output.Add(input[i++]);
                }
            }
            else
            {
                int length = control >> 5;
                if (length == 7)
                {
                    length += input[i++];
                }
                int from = output.Count - ((control & 0x1f) << 8) - input[i++] - 1;
                if (from < 0)
                {
                    throw new FormatException("LZF back reference before the start of the data");
                }
                for (int n = 0; n < length + 2; n++)
                {
                    output.Add(output[from + n]);
                }
            }
        }
        return output.ToArray();
    }

    static void AddLiterals(List<byte> output, byte[] input, int start, int end)
    {
        while (start < end)
        {
            int count = Math.Min(MaxLiteral, end - start);
            output.Add((byte)(count - 1));
            for (int n = 0; n < count; n++)
            {
                output.Add(input[start + n]);
            }
            start += count;
        }
    }
}
