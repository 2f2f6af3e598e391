using System;

public class RC4
{
    private const int RC4_BUFSIZE = 4079;

    private byte index1;
    private byte index2;
    private byte[] permutation = new byte[256];

    public RC4()
    {

    }

    public void Init(byte[] key)
    {

        if (key == null)
        {
            return;
        }
        int len = key.Length;

        int i = 0;
        byte tmp = 0;
#if true
        for (i = 0; i < 256; i++)
        {
            permutation[i] = (byte)i;
        }

        index1 = index2 = 0;
        tmp = 0;
        for (i = 0; i < 256; i++)
        {
            tmp += (byte)(permutation[i] + key[i % len]);
            Swap(ref permutation, i, tmp);
        }
#endif
    }

    private void Swap(ref byte[] s, int i, int j)
    {
        byte tmp = s[i];
        s[i] = s[j];
        s[j] = tmp;
    }

    private void RC4_Crypt(byte[] inbuf, ref byte[] outbuf, int inIndex, int length)
    {
        for (int i = inIndex; i < length; i++)
        {
            index1++;
            index2 += (permutation[index1]);
            Swap(ref permutation, index1, index2);

            byte index = (byte)((permutation[index1] + permutation[index2]));
            outbuf[i] = (byte)(inbuf[i] ^ permutation[index]);
        }
    }

    public byte[] Crypt(byte[] data)
    {
        int length = data.Length;
        byte[] buffer = new byte[length];
        int inIndex = 0;
        for (inIndex = 0; inIndex < length; )
        {
            int chunk = length - inIndex;
            chunk = chunk <= RC4_BUFSIZE ? chunk : RC4_BUFSIZE;
            this.RC4_Crypt(data, ref buffer, inIndex, inIndex + chunk);
            inIndex += chunk;
        }
        byte[] ret = new byte[inIndex];
        Buffer.BlockCopy(buffer, 0, ret, 0, inIndex);
        return ret;
    }

    public static void Crypt(ref byte[] bytes, byte[] key)
    {

        // 设置S序列和T序列
        byte[] s = new byte[256], t = new byte[256];
        byte tmp;

        for (long i = 0; i < 256; i++)
        {
            s[i] = (byte)i;
            t[i] = key[i % key.Length];
        }

        byte j = 0;

        for (long i = 0; i < 256; i++)
        {
            j = (byte)((j + s[i] + t[i]) % 256);
            tmp = s[i];
            s[i] = s[j];
            s[j] = tmp;
        }
        int jj = 0;
        // 加、解密过程，异或
        j = (byte)(jj);
        long i2 = jj;
        for (int idx = 0; idx < bytes.Length; ++idx)
        {
            i2 = (i2 + 1) % 256;
            j = (byte)((j + s[i2]) % 256);
            tmp = s[i2];
            s[i2] = s[j];
            s[j] = tmp;
            int n = (s[i2] + s[j]) % 256;
            bytes[idx] ^= s[n];
        }
    }
}
