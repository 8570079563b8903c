/*
 * Holds a table of text entries stored as transformed bytes and hands each one out as a string.
 * The static constructor restores the byte table in place once, before any accessor can run. Each
 * numbered accessor then returns its cached string or, on first call, has Decode read a fixed byte
 * range as UTF-8 and store the result in the slot with the same index. The serializer uses these
 * accessors for JSON property names, discriminator values and error text, so their values must
 * stay the same between writing a file and reading it back.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Resources;

/// <summary>
/// The layout attribute concerns instance field layout and marshaling, and this class declares only
/// static fields.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class StringPool
{
    /// <summary>
    /// After the static constructor this holds the restored bytes, and every accessor reads a slice
    /// of it by offset and length. Writing to it later changes every entry not yet cached, while
    /// entries already cached keep their earlier text.
    /// </summary>
    internal static byte[] encodedBytes;
    /// <summary>
    /// One slot per accessor, indexed by the number in the accessor's name; a null slot means that
    /// entry has not been decoded yet.
    /// </summary>
    internal static string[] stringCache;

    /// <summary>
    /// Reads length bytes from offset as UTF-8, so length counts bytes, not characters, and a
    /// multi-byte character uses several of them. The result is stored at index before being
    /// returned, so the accessor's ?? check finds it on later calls. A range running past the table
    /// end makes GetString throw ArgumentOutOfRangeException.
    /// </summary>
    private static string Decode(int index, int offset, int length)
    {
        string value = Encoding.UTF8.GetString(encodedBytes, offset, length);
        stringCache[index] = value;
        return value;
    }

    /// <summary>
    /// Each accessor pairs a cache index with a byte range. The ranges lie end to end, each offset
    /// being the previous offset plus the previous length: entry 0 covers bytes 0 to 12, so entry 1
    /// starts at 13, and entry 2 starts at 13 + 12 = 25.
    /// </summary>
    public static string CachedString0() => stringCache[0] ?? Decode(0, 0, 13);
    public static string CachedString1() => stringCache[1] ?? Decode(1, 13, 12);
    public static string CachedString2() => stringCache[2] ?? Decode(2, 25, 3);
    public static string CachedString3() => stringCache[3] ?? Decode(3, 28, 6);
    public static string CachedString4() => stringCache[4] ?? Decode(4, 34, 4);
    public static string CachedString5() => stringCache[5] ?? Decode(5, 38, 13);
    public static string CachedString6() => stringCache[6] ?? Decode(6, 51, 5);
    public static string CachedString7() => stringCache[7] ?? Decode(7, 56, 39);
    public static string CachedString8() => stringCache[8] ?? Decode(8, 95, 9);
    public static string CachedString9() => stringCache[9] ?? Decode(9, 104, 11);
    public static string CachedString10() => stringCache[10] ?? Decode(10, 115, 13);
    public static string CachedString11() => stringCache[11] ?? Decode(11, 128, 12);
    public static string CachedString12() => stringCache[12] ?? Decode(12, 140, 47);
    public static string CachedString13() => stringCache[13] ?? Decode(13, 187, 13);
    public static string CachedString14() => stringCache[14] ?? Decode(14, 200, 12);
    public static string CachedString15() => stringCache[15] ?? Decode(15, 212, 18);
    public static string CachedString16() => stringCache[16] ?? Decode(16, 230, 17);
    public static string CachedString17() => stringCache[17] ?? Decode(17, 247, 6);
    public static string CachedString18() => stringCache[18] ?? Decode(18, 253, 13);
    public static string CachedString19() => stringCache[19] ?? Decode(19, 266, 3);
    public static string CachedString20() => stringCache[20] ?? Decode(20, 269, 7);
    public static string CachedString21() => stringCache[21] ?? Decode(21, 276, 13);
    public static string CachedString22() => stringCache[22] ?? Decode(22, 289, 14);
    public static string CachedString23() => stringCache[23] ?? Decode(23, 303, 15);
    public static string CachedString24() => stringCache[24] ?? Decode(24, 318, 3);
    public static string CachedString25() => stringCache[25] ?? Decode(25, 321, 7);
    public static string CachedString26() => stringCache[26] ?? Decode(26, 328, 6);
    public static string CachedString27() => stringCache[27] ?? Decode(27, 334, 12);
    public static string CachedString28() => stringCache[28] ?? Decode(28, 346, 14);
    public static string CachedString29() => stringCache[29] ?? Decode(29, 360, 15);
    public static string CachedString30() => stringCache[30] ?? Decode(30, 375, 10);
    public static string CachedString31() => stringCache[31] ?? Decode(31, 385, 22);
    public static string CachedString32() => stringCache[32] ?? Decode(32, 407, 29);
    public static string CachedString33() => stringCache[33] ?? Decode(33, 436, 33);
    public static string CachedString34() => stringCache[34] ?? Decode(34, 469, 23);
    public static string CachedString35() => stringCache[35] ?? Decode(35, 492, 21);
    public static string CachedString36() => stringCache[36] ?? Decode(36, 513, 33);
    public static string CachedString37() => stringCache[37] ?? Decode(37, 546, 17);
    public static string CachedString38() => stringCache[38] ?? Decode(38, 563, 44);
    public static string CachedString39() => stringCache[39] ?? Decode(39, 607, 19);
    public static string CachedString40() => stringCache[40] ?? Decode(40, 626, 4);
    public static string CachedString41() => stringCache[41] ?? Decode(41, 630, 32);
    public static string CachedString42() => stringCache[42] ?? Decode(42, 662, 27);
    public static string CachedString43() => stringCache[43] ?? Decode(43, 689, 5);
    public static string CachedString44() => stringCache[44] ?? Decode(44, 694, 3);
    public static string CachedString45() => stringCache[45] ?? Decode(45, 697, 2);
    public static string CachedString46() => stringCache[46] ?? Decode(46, 699, 2);
    public static string CachedString47() => stringCache[47] ?? Decode(47, 701, 1);
    public static string CachedString48() => stringCache[48] ?? Decode(48, 702, 21);
    public static string CachedString49() => stringCache[49] ?? Decode(49, 723, 5);
    public static string CachedString50() => stringCache[50] ?? Decode(50, 728, 2);
    public static string CachedString51() => stringCache[51] ?? Decode(51, 730, 29);
    public static string CachedString52() => stringCache[52] ?? Decode(52, 759, 33);
    public static string CachedString53() => stringCache[53] ?? Decode(53, 792, 4);
    public static string CachedString54() => stringCache[54] ?? Decode(54, 796, 25);
    /// <summary>
    /// Entries 55 and 56 surround a property name in the exception thrown when GetProperty finds no
    /// match.
    /// </summary>
    public static string CachedString55() => stringCache[55] ?? Decode(55, 821, 19);
    public static string CachedString56() => stringCache[56] ?? Decode(56, 840, 20);
    public static string CachedString57() => stringCache[57] ?? Decode(57, 860, 4);
    public static string CachedString58() => stringCache[58] ?? Decode(58, 864, 9);
    public static string CachedString59() => stringCache[59] ?? Decode(59, 873, 33);
    public static string CachedString60() => stringCache[60] ?? Decode(60, 906, 14);
    /// <summary>
    /// Entries 61 through 74 supply the serializer's property names, discriminator values and
    /// exception prefixes. Changing the bytes behind a name changes the JSON format, and files
    /// written with the old names would no longer load.
    /// </summary>
    public static string CachedString61() => stringCache[61] ?? Decode(61, 920, 8);
    public static string CachedString62() => stringCache[62] ?? Decode(62, 928, 7);
    public static string CachedString63() => stringCache[63] ?? Decode(63, 935, 12);
    public static string CachedString64() => stringCache[64] ?? Decode(64, 947, 8);
    public static string CachedString65() => stringCache[65] ?? Decode(65, 955, 11);
    public static string CachedString66() => stringCache[66] ?? Decode(66, 966, 10);
    public static string CachedString67() => stringCache[67] ?? Decode(67, 976, 20);
    public static string CachedString68() => stringCache[68] ?? Decode(68, 996, 15);
    public static string CachedString69() => stringCache[69] ?? Decode(69, 1011, 15);
    public static string CachedString70() => stringCache[70] ?? Decode(70, 1026, 4);
    public static string CachedString71() => stringCache[71] ?? Decode(71, 1030, 10);
    public static string CachedString72() => stringCache[72] ?? Decode(72, 1040, 5);
    public static string CachedString73() => stringCache[73] ?? Decode(73, 1045, 39);
    /// <summary>
    /// The last range starts at 1084 and spans 39 bytes, so together the accessors read bytes 0
    /// through 1122 of the table.
    /// </summary>
    public static string CachedString74() => stringCache[74] ?? Decode(74, 1084, 39);

    /// <summary>
    /// Runs once, before the first access to any member of StringPool, so no accessor can see the
    /// table before it is restored.
    /// </summary>
    static StringPool()
    {
        // Sized for the 75 accessors CachedString0 through CachedString74; every slot starts as
        // null.
        stringCache = new string[75];
        // The stored bytes are not readable text until the loop below has run over them.
        encodedBytes = new byte[] { 226, 206, 196, 197, 193, 131, 140, 250, 205, 209, 204, 197, 135, 226, 199, 205, 219, 213, 204, 208, 217, 209, 211, 209, 215, 251, 245, 240, 254, 242, 245, 132, 184, 187, 219, 187, 189, 186, 194, 203, 162, 198, 206, 161, 183, 183, 180, 183, 175, 182, 170, 201, 255, 241, 242, 248, 219, 255, 176, 245, 249, 254, 224, 181, 147, 203, 137, 159, 129, 134, 158, 205, 131, 150, 192, 140, 137, 142, 138, 150, 218, 159, 157, 140, 134, 223, 140, 146, 129, 154, 132, 152, 153, 153, 135, 133, 165, 184, 161, 189, 167, 160, 162, 190, 131, 177, 162, 160, 170, 162, 176, 183, 179, 190, 170, 137, 177, 171, 185, 188, 167, 243, 151, 176, 163, 180, 188, 176, 122, 68, 92, 76, 79, 90, 12, 105, 80, 76, 73, 85, 100, 82, 77, 73, 94, 82, 86, 94, 12, 108, 13, 127, 87, 82, 93, 17, 67, 68, 81, 70, 42, 106, 40, 106, 123, 124, 120, 98, 111, 35, 66, 116, 111, 107, 96, 45, 51, 59, 104, 112, 110, 122, 112, 116, 124, 118, 62, 83, 100, 118, 119, 122, 4, 75, 47, 8, 27, 12, 4, 8, 32, 17, 1, 2, 9, 9, 68, 33, 8, 20, 17, 13, 63, 13, 30, 28, 30, 22, 4, 3, 31, 18, 6, 85, 13, 42, 61, 42, 38, 42, 13, 63, 32, 34, 44, 36, 50, 53, 45, 32, 40, 123, 28, 43, 49, 54, 40, 13, 61, 39, 53, 48, 35, 7, 38, 58, 204, 194, 196, 204, 220, 234, 194, 217, 208, 218, 128, 218, 134, 233, 197, 200, 223, 155, 133, 153, 146, 159, 255, 220, 198, 214, 215, 222, 196, 206, 148, 136, 170, 167, 168, 204, 226, 238, 252, 254, 231, 231, 205, 242, 166, 186, 164, 198, 245, 245, 236, 235, 251, 233, 249, 243, 230, 246, 253, 244, 248, 227, 215, 212, 175, 168, 169, 172, 216, 223, 148, 219, 174, 138, 133, 147, 136, 130, 180, 138, 142, 158, 153, 140, 222, 175, 157, 145, 151, 150, 164, 131, 151, 129, 145, 135, 185, 174, 232, 153, 175, 163, 169, 168, 139, 173, 176, 180, 178, 138, 165, 181, 170, 190, 170, 247, 147, 190, 172, 158, 186, 178, 162, 182, 179, 186, 177, 187, 94, 102, 73, 89, 94, 70, 66, 74, 2, 71, 69, 82, 6, 66, 74, 81, 72, 94, 93, 74, 220, 191, 154, 126, 93, 93, 67, 69, 68, 66, 87, 65, 99, 100, 102, 41, 106, 106, 127, 45, 114, 108, 114, 117, 111, 118, 113, 96, 105, 249, 152, 191, 93, 126, 112, 126, 103, 127, 48, 117, 115, 100, 52, 118, 2, 10, 26, 14, 11, 28, 76, 14, 14, 10, 13, 0, 18, 14, 21, 16, 31, 8, 154, 249, 216, 47, 16, 28, 3, 6, 21, 81, 18, 18, 84, 22, 34, 42, 58, 46, 43, 34, 41, 35, 54, 161, 192, 231, 20, 40, 43, 35, 51, 53, 63, 29, 55, 45, 57, 62, 38, 60, 34, 127, 20, 34, 61, 57, 206, 251, 218, 204, 222, 206, 222, 204, 214, 202, 207, 207, 134, 195, 193, 133, 214, 218, 152, 202, 202, 205, 201, 222, 198, 198, 194, 212, 150, 241, 241, 87, 10, 45, 218, 236, 253, 224, 224, 248, 246, 234, 239, 239, 166, 193, 193, 200, 120, 27, 62, 164, 163, 162, 188, 220, 252, 242, 252, 232, 229, 242, 180, 241, 143, 152, 200, 153, 129, 134, 130, 153, 145, 195, 132, 198, 135, 148, 151, 128, 151, 153, 148, 152, 153, 154, 220, 187, 183, 190, 208, 19, 118, 99, 212, 140, 179, 178, 177, 228, 131, 130, 225, 169, 166, 227, 136, 137, 252, 170, 169, 255, 169, 168, 248, 228, 227, 226, 146, 178, 191, 177, 162, 180, 246, 179, 177, 245, 90, 68, 65, 71, 90, 92, 12, 73, 5, 66, 83, 82, 67, 74, 70, 73, 91, 92, 93, 25, 4, 31, 17, 16, 31, 19, 96, 94, 95, 89, 64, 70, 42, 111, 47, 104, 125, 124, 105, 96, 96, 111, 97, 102, 99, 39, 41, 40, 55, 59, 56, 80, 90, 34, 60, 61, 58, 85, 38, 61, 54, 62, 57, 56, 71, 75, 43, 6, 0, 9, 0, 4, 22, 16, 64, 4, 30, 6, 7, 17, 9, 91, 80, 80, 94, 82, 81, 80, 82, 83, 93, 92, 91, 87, 55, 26, 36, 45, 36, 32, 58, 60, 108, 61, 48, 44, 35, 41, 35, 52, 100, 121, 122, 106, 120, 52, 51, 127, 116, 11, 55, 33, 57, 55, 63, 52, 53, 33, 195, 196, 198, 137, 235, 218, 222, 194, 193, 204, 196, 196, 134, 148, 132, 209, 223, 201, 213, 208, 208, 218, 217, 147, 253, 213, 213, 221, 208, 210, 217, 234, 235, 248, 251, 236, 227, 237, 224, 244, 221, 226, 238, 224, 234, 254, 247, 236, 233, 181, 236, 225, 234, 205, 249, 236, 231, 250, 226, 244, 242, 183, 228, 231, 133, 155, 141, 155, 154, 150, 204, 202, 197, 195, 142, 142, 146, 199, 130, 138, 143, 149, 156, 217, 151, 145, 220, 183, 161, 188, 190, 223, 162, 180, 181, 167, 158, 136, 137, 155, 255, 251, 252, 181, 247, 141, 175, 225, 129, 166, 170, 177, 168, 162, 139, 173, 172, 190, 168, 184, 181, 170, 240, 163, 179, 176, 189, 166, 94, 78, 90, 76, 74, 15, 74, 66, 80, 3, 83, 85, 84, 70, 80, 64, 93, 66, 22, 123, 75, 86, 80, 89, 95, 82, 68, 84, 68, 94, 85, 89, 121, 110, 107, 125, 103, 96, 98, 100, 108, 103, 101, 121, 87, 114, 101, 119, 110, 126, 106, 107, 107, 120, 115, 110, 123, 103, 105, 126, 116, 100, 96, 103, 31, 8, 28, 0, 1, 1, 11, 12, 12, 23, 18, 24, 45, 14, 10, 1, 47, 21, 19, 23, 17, 8, 18, 93, 21, 18, 30, 5, 4, 14, 63, 28, 36, 47, 114, 105, 35, 42, 33, 47, 39, 49, 51, 18, 35, 36, 48, 44, 53, 53, 43, 20, 59, 50, 62, 56, 32, 32, 3, 52, 53, 35, 61, 58, 196, 216, 195, 192, 192, 203, 252, 204, 206, 198, 197, 226, 199, 195, 214, 192, 249, 201, 215, 208, 198, 234, 210, 214, 220, 220, 199, 223, 150, 212, 219, 219, 254, 249, 237, 255, 235, 225, 248, 232, 239, 230, 238, 245, 166, 241, 225, 247, 238, 242, 251, 248, 242, 191, 247, 244, 252, 247, 170, 177, 195, 249, 255, 251, 133, 156, 134, 201, 167, 172, 131, 131, 150, 145, 133, 151, 131, 137, 144, 128, 151, 158, 150, 141, 168, 154, 142, 137, 155, 144, 145, 157, 214, 131, 141, 133, 175, 241, 232 };
        // Restores the table in place by combining each byte with its own index and with 170
        // through exclusive or. Applying the same operation a second time would undo it, so it
        // must run exactly once, which the static constructor ensures.
        for (int i = 0; i < encodedBytes.Length; i++)
        {
            // i is an int, so i ^ 170 can exceed 255, and the byte cast keeps only the low eight
            // bits of the result. At i = 1 the mask is 171; at i = 256, 256 ^ 170 = 426, whose low
            // byte is 170. The mask pattern therefore repeats every 256 bytes.
            encodedBytes[i] = (byte)(encodedBytes[i] ^ i ^ 170);
        }
    }
}
