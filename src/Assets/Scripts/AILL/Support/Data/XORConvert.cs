/// <summary>
/// Obscures 32-bit integers by XORing them with a key fixed at construction. Each call refreshes
/// extable with the key's four bytes, most significant first. XOREncode XORs the value's bytes
/// while splitting them and joins them plainly. XORDecode splits plainly and XORs while joining.
/// Both therefore amount to value ^ key, so XORDecode(XOREncode(v)) == v. Example with key
/// 0x0000FF00: 0x12345678 encodes to 0x1234A978 and decodes back. extable is per-instance state
/// that both paths overwrite.
/// </summary>
public class XORConvert {
    private int vXorKeyValue = 0;
    private byte[] extable = new byte[4];

    // 디폴트
    public XORConvert(int pXorKeyValue) {
        vXorKeyValue = pXorKeyValue;
    }

    // 인코드
    public int XOREncode(int _value) {
        IntToByteNon(vXorKeyValue, out extable);
        byte[] v = new byte[4];
        IntToByte(_value, out v);
        return ByteToIntNon(v);
    }

    // 디코드
    public int XORDecode(int _value) {
        IntToByteNon(vXorKeyValue, out extable);
        byte[] v = new byte[4];
        IntToByteNon(_value, out v);
        return ByteToInt(v);
    }

    private void IntToByte(int num, out byte[] value) {
        value = new byte[4];
        value[0] = (byte)((num >> 24) ^ extable[0]);
        value[1] = (byte)((num >> 16) ^ extable[1]);
        value[2] = (byte)((num >> 8) ^ extable[2]);
        value[3] = (byte)(num ^ extable[3]);
    }

    private int ByteToIntNon(byte[] value) {
        int data = 0;
        data = ((value[0] & 0xff) << 24 |
                (value[1] & 0xff) << 16 |
                (value[2] & 0xff) << 8 |
                (value[3] & 0xff));
        return data;
    }

    private void IntToByteNon(int num, out byte[] value) {
        value = new byte[4];
        value[0] = (byte)((num >> 24));
        value[1] = (byte)((num >> 16));
        value[2] = (byte)((num >> 8));
        value[3] = (byte)num;
    }

    private int ByteToInt(byte[] value) {
        int data = 0;
        data = (((value[0] & 0xff) ^ extable[0]) << 24 |
                ((value[1] & 0xff) ^ extable[1]) << 16 |
                ((value[2] & 0xff) ^ extable[2]) << 8 |
                ((value[3] & 0xff) ^ extable[3]));
        return data;
    }
}
