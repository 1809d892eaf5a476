using System.Text;
using System.Xml.Serialization;
using System.Data;
using System.Data.SQLite;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Each GetStringN hands out one fixed piece of text. All the pieces sit back to back in one shared
/// byte block and are turned into strings only on first request. After that the cached string is
/// returned without decoding again.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class StringTable
{
	/// <summary>
	/// Holds the stored bytes, which the static constructor unmasks in place. After that it holds
	/// plain UTF-8 text, and every slice is read from this same array.
	/// </summary>
	internal static byte[] EncodedBytes;
	/// <summary>
	/// Has one slot per getter, indexed by the same number as the getter's name. A null slot means
	/// that piece has not been decoded yet. The array size set in the static constructor must stay
	/// at least one more than the highest index used.
	/// </summary>
	internal static string[] CachedStrings;
	/// <summary>
	/// Reads count bytes starting at offset, turns them into a string and stores it under index so
	/// later calls skip the work. Offset and count are byte positions in EncodedBytes, not
	/// character positions. offset + count must not pass the end of the array, or GetString throws.
	/// </summary>
	private static string Decode(int index, int offset, int count)
	{
		// The slice must start and end on whole UTF-8 sequences. If it cuts a multi-byte
		// character, the broken bytes come out as replacement characters instead of failing.
		string value = System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, count);
		// There is no locking. Two threads asking for the same piece at once may both decode it
		// and both write the slot. Each writes an equal string, so callers still get the same text
		// either way.
		CachedStrings[index] = value;
		return value;
	}

	/// <summary>
	/// The getters that follow share one pattern. The pieces are packed with no gaps, so each
	/// offset equals the previous offset plus the previous count. For example, piece 0 covers bytes
	/// 0 to 22 (0 + 23 = 23), piece 1 starts at 23 and covers 63 bytes (23 + 63 = 86), and piece 2
	/// starts at 86. Inserting or resizing one piece means shifting the offsets of every piece
	/// after it.
	/// </summary>
	public static string GetString0()
	{
		// The ?? operator only calls Decode while the slot is still null. Once a piece has been
		// decoded, this is a plain array read.
		return CachedStrings[0] ?? Decode(0, 0, 23);
	}
	public static string GetString1()
	{
		return CachedStrings[1] ?? Decode(1, 23, 63);
	}
	public static string GetString2()
	{
		return CachedStrings[2] ?? Decode(2, 86, 12);
	}
	public static string GetString3()
	{
		return CachedStrings[3] ?? Decode(3, 98, 24);
	}
	public static string GetString4()
	{
		return CachedStrings[4] ?? Decode(4, 122, 76);
	}
	public static string GetString5()
	{
		return CachedStrings[5] ?? Decode(5, 198, 78);
	}
	public static string GetString6()
	{
		return CachedStrings[6] ?? Decode(6, 276, 78);
	}
	public static string GetString7()
	{
		return CachedStrings[7] ?? Decode(7, 354, 88);
	}
	public static string GetString8()
	{
		return CachedStrings[8] ?? Decode(8, 442, 41);
	}
	public static string GetString9()
	{
		return CachedStrings[9] ?? Decode(9, 483, 189);
	}
	public static string GetString10()
	{
		return CachedStrings[10] ?? Decode(10, 672, 74);
	}
	public static string GetString11()
	{
		return CachedStrings[11] ?? Decode(11, 746, 88);
	}
	public static string GetString12()
	{
		return CachedStrings[12] ?? Decode(12, 834, 35);
	}
	public static string GetString13()
	{
		return CachedStrings[13] ?? Decode(13, 869, 120);
	}
	public static string GetString14()
	{
		return CachedStrings[14] ?? Decode(14, 989, 76);
	}
	public static string GetString15()
	{
		return CachedStrings[15] ?? Decode(15, 1065, 74);
	}
	public static string GetString16()
	{
		return CachedStrings[16] ?? Decode(16, 1139, 9);
	}
	public static string GetString17()
	{
		return CachedStrings[17] ?? Decode(17, 1148, 4);
	}
	public static string GetString18()
	{
		return CachedStrings[18] ?? Decode(18, 1152, 6);
	}
	public static string GetString19()
	{
		return CachedStrings[19] ?? Decode(19, 1158, 8);
	}
	public static string GetString20()
	{
		return CachedStrings[20] ?? Decode(20, 1166, 7);
	}
	public static string GetString21()
	{
		return CachedStrings[21] ?? Decode(21, 1173, 4);
	}
	public static string GetString22()
	{
		return CachedStrings[22] ?? Decode(22, 1177, 4);
	}
	public static string GetString23()
	{
		return CachedStrings[23] ?? Decode(23, 1181, 1);
	}
	public static string GetString24()
	{
		return CachedStrings[24] ?? Decode(24, 1182, 15);
	}
	public static string GetString25()
	{
		// A count of zero returns an empty string, not null. That empty string is cached, so this
		// slot counts as filled from then on and Decode is not run again. Piece 26 starts at the
		// same offset, 1197, because this piece takes up no bytes.
		return CachedStrings[25] ?? Decode(25, 1197, 0);
	}
	public static string GetString26()
	{
		return CachedStrings[26] ?? Decode(26, 1197, 7);
	}
	public static string GetString27()
	{
		return CachedStrings[27] ?? Decode(27, 1204, 5);
	}
	public static string GetString28()
	{
		return CachedStrings[28] ?? Decode(28, 1209, 8);
	}
	public static string GetString29()
	{
		return CachedStrings[29] ?? Decode(29, 1217, 8);
	}
	public static string GetString30()
	{
		return CachedStrings[30] ?? Decode(30, 1225, 6);
	}
	public static string GetString31()
	{
		return CachedStrings[31] ?? Decode(31, 1231, 9);
	}
	public static string GetString32()
	{
		return CachedStrings[32] ?? Decode(32, 1240, 9);
	}
	public static string GetString33()
	{
		return CachedStrings[33] ?? Decode(33, 1249, 1);
	}
	public static string GetString34()
	{
		return CachedStrings[34] ?? Decode(34, 1250, 1);
	}
	public static string GetString35()
	{
		return CachedStrings[35] ?? Decode(35, 1251, 5);
	}
	public static string GetString36()
	{
		return CachedStrings[36] ?? Decode(36, 1256, 4);
	}
	public static string GetString37()
	{
		return CachedStrings[37] ?? Decode(37, 1260, 5);
	}
	public static string GetString38()
	{
		return CachedStrings[38] ?? Decode(38, 1265, 9);
	}
	public static string GetString39()
	{
		return CachedStrings[39] ?? Decode(39, 1274, 9);
	}
	public static string GetString40()
	{
		return CachedStrings[40] ?? Decode(40, 1283, 4);
	}
	public static string GetString41()
	{
		return CachedStrings[41] ?? Decode(41, 1287, 5);
	}
	public static string GetString42()
	{
		return CachedStrings[42] ?? Decode(42, 1292, 4);
	}
	public static string GetString43()
	{
		return CachedStrings[43] ?? Decode(43, 1296, 7);
	}
	public static string GetString44()
	{
		return CachedStrings[44] ?? Decode(44, 1303, 8);
	}
	public static string GetString45()
	{
		return CachedStrings[45] ?? Decode(45, 1311, 8);
	}
	public static string GetString46()
	{
		return CachedStrings[46] ?? Decode(46, 1319, 15);
	}
	public static string GetString47()
	{
		return CachedStrings[47] ?? Decode(47, 1334, 8);
	}
	public static string GetString48()
	{
		return CachedStrings[48] ?? Decode(48, 1342, 10);
	}
	public static string GetString49()
	{
		return CachedStrings[49] ?? Decode(49, 1352, 12);
	}
	public static string GetString50()
	{
		return CachedStrings[50] ?? Decode(50, 1364, 5);
	}
	public static string GetString51()
	{
		return CachedStrings[51] ?? Decode(51, 1369, 4);
	}
	public static string GetString52()
	{
		return CachedStrings[52] ?? Decode(52, 1373, 4);
	}
	public static string GetString53()
	{
		return CachedStrings[53] ?? Decode(53, 1377, 7);
	}
	public static string GetString54()
	{
		return CachedStrings[54] ?? Decode(54, 1384, 1);
	}
	public static string GetString55()
	{
		return CachedStrings[55] ?? Decode(55, 1385, 1);
	}
	public static string GetString56()
	{
		return CachedStrings[56] ?? Decode(56, 1386, 1);
	}
	public static string GetString57()
	{
		return CachedStrings[57] ?? Decode(57, 1387, 7);
	}
	public static string GetString58()
	{
		return CachedStrings[58] ?? Decode(58, 1394, 8);
	}
	public static string GetString59()
	{
		return CachedStrings[59] ?? Decode(59, 1402, 6);
	}
	public static string GetString60()
	{
		return CachedStrings[60] ?? Decode(60, 1408, 9);
	}
	public static string GetString61()
	{
		return CachedStrings[61] ?? Decode(61, 1417, 13);
	}
	public static string GetString62()
	{
		return CachedStrings[62] ?? Decode(62, 1430, 6);
	}
	public static string GetString63()
	{
		return CachedStrings[63] ?? Decode(63, 1436, 10);
	}
	public static string GetString64()
	{
		return CachedStrings[64] ?? Decode(64, 1446, 9);
	}
	public static string GetString65()
	{
		return CachedStrings[65] ?? Decode(65, 1455, 9);
	}
	public static string GetString66()
	{
		return CachedStrings[66] ?? Decode(66, 1464, 7);
	}
	public static string GetString67()
	{
		return CachedStrings[67] ?? Decode(67, 1471, 15);
	}
	public static string GetString68()
	{
		return CachedStrings[68] ?? Decode(68, 1486, 11);
	}
	public static string GetString69()
	{
		return CachedStrings[69] ?? Decode(69, 1497, 12);
	}
	public static string GetString70()
	{
		return CachedStrings[70] ?? Decode(70, 1509, 10);
	}
	public static string GetString71()
	{
		return CachedStrings[71] ?? Decode(71, 1519, 14);
	}
	public static string GetString72()
	{
		return CachedStrings[72] ?? Decode(72, 1533, 5);
	}
	public static string GetString73()
	{
		return CachedStrings[73] ?? Decode(73, 1538, 1);
	}
	public static string GetString74()
	{
		return CachedStrings[74] ?? Decode(74, 1539, 6);
	}
	public static string GetString75()
	{
		return CachedStrings[75] ?? Decode(75, 1545, 5);
	}
	public static string GetString76()
	{
		return CachedStrings[76] ?? Decode(76, 1550, 12);
	}
	public static string GetString77()
	{
		return CachedStrings[77] ?? Decode(77, 1562, 8);
	}
	public static string GetString78()
	{
		return CachedStrings[78] ?? Decode(78, 1570, 1);
	}
	public static string GetString79()
	{
		return CachedStrings[79] ?? Decode(79, 1571, 10);
	}
	public static string GetString80()
	{
		return CachedStrings[80] ?? Decode(80, 1581, 105);
	}
	public static string GetString81()
	{
		return CachedStrings[81] ?? Decode(81, 1686, 16);
	}
	public static string GetString82()
	{
		return CachedStrings[82] ?? Decode(82, 1702, 11);
	}
	public static string GetString83()
	{
		return CachedStrings[83] ?? Decode(83, 1713, 4);
	}
	public static string GetString84()
	{
		return CachedStrings[84] ?? Decode(84, 1717, 5);
	}
	public static string GetString85()
	{
		return CachedStrings[85] ?? Decode(85, 1722, 4);
	}
	public static string GetString86()
	{
		return CachedStrings[86] ?? Decode(86, 1726, 5);
	}
	public static string GetString87()
	{
		return CachedStrings[87] ?? Decode(87, 1731, 6);
	}
	public static string GetString88()
	{
		return CachedStrings[88] ?? Decode(88, 1737, 1);
	}
	public static string GetString89()
	{
		return CachedStrings[89] ?? Decode(89, 1738, 4);
	}
	public static string GetString90()
	{
		return CachedStrings[90] ?? Decode(90, 1742, 4);
	}
	public static string GetString91()
	{
		return CachedStrings[91] ?? Decode(91, 1746, 31);
	}
	public static string GetString92()
	{
		return CachedStrings[92] ?? Decode(92, 1777, 1);
	}
	public static string GetString93()
	{
		return CachedStrings[93] ?? Decode(93, 1778, 4);
	}
	public static string GetString94()
	{
		return CachedStrings[94] ?? Decode(94, 1782, 12);
	}
	public static string GetString95()
	{
		return CachedStrings[95] ?? Decode(95, 1794, 2);
	}
	public static string GetString96()
	{
		// This is the largest piece, 322 bytes, covering offsets 1796 to 2117. The next piece
		// starts at 1796 + 322 = 2118.
		return CachedStrings[96] ?? Decode(96, 1796, 322);
	}
	public static string GetString97()
	{
		return CachedStrings[97] ?? Decode(97, 2118, 3);
	}
	public static string GetString98()
	{
		return CachedStrings[98] ?? Decode(98, 2121, 7);
	}
	public static string GetString99()
	{
		return CachedStrings[99] ?? Decode(99, 2128, 5);
	}
	public static string GetString100()
	{
		return CachedStrings[100] ?? Decode(100, 2133, 4);
	}
	public static string GetString101()
	{
		return CachedStrings[101] ?? Decode(101, 2137, 3);
	}
	public static string GetString102()
	{
		return CachedStrings[102] ?? Decode(102, 2140, 9);
	}
	public static string GetString103()
	{
		return CachedStrings[103] ?? Decode(103, 2149, 3);
	}
	public static string GetString104()
	{
		return CachedStrings[104] ?? Decode(104, 2152, 5);
	}
	public static string GetString105()
	{
		return CachedStrings[105] ?? Decode(105, 2157, 10);
	}
	public static string GetString106()
	{
		return CachedStrings[106] ?? Decode(106, 2167, 9);
	}
	public static string GetString107()
	{
		return CachedStrings[107] ?? Decode(107, 2176, 4);
	}
	public static string GetString108()
	{
		return CachedStrings[108] ?? Decode(108, 2180, 7);
	}
	public static string GetString109()
	{
		return CachedStrings[109] ?? Decode(109, 2187, 4);
	}
	public static string GetString110()
	{
		return CachedStrings[110] ?? Decode(110, 2191, 7);
	}
	public static string GetString111()
	{
		return CachedStrings[111] ?? Decode(111, 2198, 5);
	}
	public static string GetString112()
	{
		return CachedStrings[112] ?? Decode(112, 2203, 7);
	}
	public static string GetString113()
	{
		return CachedStrings[113] ?? Decode(113, 2210, 3);
	}
	public static string GetString114()
	{
		return CachedStrings[114] ?? Decode(114, 2213, 111);
	}
	public static string GetString115()
	{
		return CachedStrings[115] ?? Decode(115, 2324, 53);
	}
	public static string GetString116()
	{
		return CachedStrings[116] ?? Decode(116, 2377, 1);
	}
	public static string GetString117()
	{
		return CachedStrings[117] ?? Decode(117, 2378, 15);
	}
	public static string GetString118()
	{
		return CachedStrings[118] ?? Decode(118, 2393, 72);
	}
	public static string GetString119()
	{
		return CachedStrings[119] ?? Decode(119, 2465, 54);
	}
	public static string GetString120()
	{
		return CachedStrings[120] ?? Decode(120, 2519, 53);
	}
	public static string GetString121()
	{
		return CachedStrings[121] ?? Decode(121, 2572, 124);
	}
	public static string GetString122()
	{
		return CachedStrings[122] ?? Decode(122, 2696, 37);
	}
	public static string GetString123()
	{
		return CachedStrings[123] ?? Decode(123, 2733, 2);
	}
	public static string GetString124()
	{
		return CachedStrings[124] ?? Decode(124, 2735, 2);
	}
	public static string GetString125()
	{
		return CachedStrings[125] ?? Decode(125, 2737, 3);
	}
	public static string GetString126()
	{
		return CachedStrings[126] ?? Decode(126, 2740, 3);
	}
	public static string GetString127()
	{
		return CachedStrings[127] ?? Decode(127, 2743, 4);
	}
	public static string GetString128()
	{
		return CachedStrings[128] ?? Decode(128, 2747, 10);
	}
	public static string GetString129()
	{
		return CachedStrings[129] ?? Decode(129, 2757, 34);
	}
	public static string GetString130()
	{
		return CachedStrings[130] ?? Decode(130, 2791, 37);
	}
	public static string GetString131()
	{
		return CachedStrings[131] ?? Decode(131, 2828, 1);
	}
	public static string GetString132()
	{
		return CachedStrings[132] ?? Decode(132, 2829, 2);
	}
	public static string GetString133()
	{
		return CachedStrings[133] ?? Decode(133, 2831, 1);
	}
	public static string GetString134()
	{
		return CachedStrings[134] ?? Decode(134, 2832, 35);
	}
	public static string GetString135()
	{
		return CachedStrings[135] ?? Decode(135, 2867, 28);
	}
	public static string GetString136()
	{
		// This is the last piece. It ends at 2895 + 39 = 2934, so the byte block must hold at
		// least 2934 bytes.
		return CachedStrings[136] ?? Decode(136, 2895, 39);
	}
	/// <summary>
	/// The runtime runs this once, before any static member is used. So both arrays exist and the
	/// bytes are already unmasked before any getter can run, whatever order callers use them in.
	/// </summary>
	static StringTable()
	{
		// There are 137 slots, indexes 0 to 136, matching the getters. Adding a getter means
		// raising this size as well.
		CachedStrings = new string[137];
		EncodedBytes = new byte[] { 223, 197, 205, 209, 222, 202, 207, 217, 199, 199, 128, 238, 214, 194, 214, 196, 212, 223, 236, 192, 
		206, 218, 156, 254, 221, 198, 220, 213, 150, 217, 219, 193, 170, 232, 228, 236, 239, 253, 172, 233, 227, 247, 225, 227, 231, 244, 
		225, 165, 178, 242, 235, 185, 247, 235, 188, 244, 252, 179, 229, 226, 243, 183, 246, 236, 202, 138, 134, 134, 154, 135, 137, 159, 194, 130, 
		144, 145, 138, 142, 135, 132, 142, 146, 151, 151, 193, 214, 184, 156, 134, 146, 208, 162, 153, 130, 134, 150, 175, 246, 243, 233, 155, 188, 
		169, 152, 150, 133, 241, 247, 131, 169, 167, 170, 190, 178, 182, 190, 227, 153, 189, 177, 161, 182, 147, 131, 147, 150, 128, 144, 10, 127, 
		105, 107, 98, 106, 12, 72, 70, 68, 69, 82, 6, 15, 65, 76, 94, 27, 113, 119, 106, 122, 123, 120, 96, 19, 96, 99, 127, 122, 
		117, 103, 83, 43, 67, 76, 87, 35, 44, 107, 112, 108, 109, 111, 111, 99, 36, 76, 84, 79, 93, 94, 91, 77, 48, 61, 102, 124, 126, 120, 
		114, 55, 93, 91, 62, 46, 47, 44, 60, 70, 47, 63, 39, 34, 52, 36, 70, 51, 37, 39, 54, 62, 88, 23, 17, 27, 25, 28, 6, 7, 
		2, 81, 94, 25, 29, 17, 106, 2, 6, 29, 11, 8, 9, 31, 98, 8, 5, 24, 106, 103, 47, 32, 35, 123, 11, 13, 12, 22, 18, 26, 126, 
		115, 38, 48, 58, 34, 49, 117, 249, 255, 250, 224, 224, 232, 128, 141, 214, 218, 208, 196, 134, 244, 240, 247, 243, 245, 255, 144, 253, 237, 249, 
		252, 230, 246, 144, 229, 247, 245, 248, 240, 170, 238, 236, 238, 235, 238, 248, 249, 240, 163, 168, 228, 239, 227, 164, 204, 212, 207, 221, 222, 219, 205, 188, 214, 215, 
		202, 188, 177, 253, 242, 237, 181, 185, 191, 186, 160, 160, 168, 192, 205, 148, 130, 140, 148, 131, 199, 183, 177, 168, 178, 182, 190, 210, 223, 136, 132, 130, 150, 208, 162, 162, 165, 189, 
		187, 141, 226, 139, 155, 139, 142, 152, 136, 226, 151, 129, 131, 138, 130, 228, 173, 179, 190, 170, 184, 172, 188, 180, 164, 242, 251, 184, 184, 178, 247, 157, 155, 126, 110, 111, 108, 124, 
		3, 12, 67, 75, 71, 0, 104, 104, 115, 97, 98, 127, 105, 20, 25, 78, 94, 78, 88, 92, 71, 94, 88, 82, 23, 125, 123, 94, 78, 79, 76, 92, 35, 44, 110, 106, 106, 108, 
		101, 105, 117, 96, 96, 104, 59, 81, 87, 74, 90, 91, 88, 64, 58, 83, 67, 83, 86, 64, 80, 74, 63, 41, 43, 34, 42, 76, 4, 12, 5, 15, 19, 11, 6, 16, 12, 21, 
		21, 80, 18, 27, 6, 92, 41, 55, 43, 36, 93, 86, 1, 21, 25, 63, 46, 97, 0, 0, 28, 9, 31, 22, 99, 9, 15, 18, 8, 100, 44, 52, 61, 55, 43, 51, 62, 40, 52, 61, 
		61, 112, 121, 61, 50, 45, 121, 138, 221, 201, 197, 219, 202, 133, 141, 244, 226, 236, 244, 227, 244, 132, 141, 157, 210, 214, 223, 209, 205, 209, 220, 198, 218, 223, 223, 145, 155, 148, 146, 218, 249, 231, 237, 
		251, 236, 233, 233, 162, 225, 249, 161, 213, 232, 232, 236, 254, 200, 192, 185, 176, 209, 217, 201, 178, 218, 253, 225, 249, 229, 224, 240, 152, 197, 200, 166, 158, 138, 130, 205, 149, 138, 148, 137, 198, 180, 139, 137, 147, 159, 216, 170, 145, 153, 
		136, 138, 147, 129, 149, 209, 147, 175, 132, 153, 165, 185, 173, 187, 224, 239, 154, 164, 177, 170, 180, 225, 174, 179, 176, 181, 224, 244, 247, 174, 169, 168, 242, 174, 189, 191, 185, 181, 165, 184, 161, 167, 73, 78, 65, 93, 0, 76, 67, 64, 2, 69, 79, 83, 6, 74, 
		75, 87, 95, 27, 81, 87, 88, 80, 78, 80, 83, 71, 89, 94, 88, 25, 19, 28, 67, 69, 91, 76, 92, 91, 44, 68, 76, 87, 79, 33, 111, 105, 98, 106, 104, 118, 121, 109, 119, 112, 114, 61, 58, 120, 117, 104, 58, 55, 98, 116, 6, 30, 13, 64, 78, 57, 
		45, 33, 55, 38, 51, 65, 78, 64, 0, 4, 14, 26, 26, 24, 13, 26, 92, 27, 29, 1, 29, 16, 2, 87, 2, 16, 56, 56, 33, 38, 32, 104, 96, 109, 112, 106, 9, 15, 21, 2, 22, 17, 122, 18, 22, 13, 17, 127, 53, 51, 52, 60, 34, 60, 55, 35, 61, 58, 
		196, 139, 128, 194, 203, 214, 128, 141, 212, 194, 204, 212, 195, 142, 132, 243, 251, 247, 237, 252, 237, 159, 148, 154, 209, 193, 213, 208, 194, 222, 219, 219, 170, 239, 233, 253, 235, 168, 160, 173, 170, 208, 197, 205, 195, 196, 208, 165, 254, 250, 
		236, 252, 234, 246, 241, 248, 186, 180, 254, 254, 225, 176, 189, 188, 202, 194, 172, 187, 161, 191, 204, 185, 163, 161, 172, 164, 198, 174, 162, 197, 191, 163, 177, 170, 170, 172, 220, 153, 157, 135, 158, 148, 130, 158, 153, 133, 165, 185, 188, 172, 
		188, 140, 158, 136, 131, 151, 133, 225, 146, 134, 134, 137, 159, 251, 188, 182, 170, 177, 185, 169, 187, 190, 160, 190, 164, 163, 177, 167, 10, 3, 70, 72, 67, 74, 12, 121, 103, 123, 116, 13, 6, 83, 93, 85, 95, 27, 108, 124, 102, 107, 16, 29, 
		91, 87, 85, 95, 66, 94, 82, 92, 111, 121, 40, 93, 75, 87, 88, 33, 34, 101, 97, 111, 111, 105, 36, 76, 84, 79, 52, 57, 120, 126, 114, 114, 103, 103, 48, 88, 88, 67, 56, 53, 9, 4, 5, 25, 2, 10, 20, 4, 22, 26, 64, 40, 40, 51, 
		72, 69, 25, 20, 28, 28, 13, 22, 6, 24, 82, 58, 62, 37, 95, 62, 58, 38, 15, 25, 28, 105, 7, 1, 24, 2, 98, 42, 46, 39, 41, 53, 41, 36, 46, 50, 55, 55, 126, 119, 55, 56, 43, 127, 112, 39, 55, 59, 33, 48, 131, 139, 
		254, 232, 226, 250, 233, 254, 130, 139, 135, 197, 199, 211, 197, 199, 219, 200, 221, 153, 216, 208, 206, 208, 211, 199, 151, 157, 150, 144, 215, 212, 228, 228, 230, 224, 237, 238, 224, 170, 171, 202, 206, 210, 195, 213, 208, 165, 211, 213, 
		204, 214, 190, 246, 242, 251, 253, 225, 253, 240, 226, 254, 251, 251, 202, 195, 131, 140, 151, 195, 204, 155, 131, 143, 149, 132, 207, 199, 178, 164, 182, 174, 189, 170, 222, 215, 219, 153, 147, 135, 145, 147, 151, 132, 145, 213, 172, 164, 186, 164, 
		175, 187, 236, 187, 167, 177, 179, 168, 169, 169, 227, 233, 250, 235, 241, 134, 171, 172, 185, 175, 177, 188, 180, 180, 162, 174, 164, 176, 103, 68, 76, 92, 66, 74, 109, 94, 81, 70, 77, 67, 74, 94, 96, 68, 78, 90, 75, 92, 74, 76, 
		89, 73, 109, 84, 85, 69, 105, 25, 82, 64, 102, 103, 40, 96, 106, 106, 98, 121, 107, 101, 105, 100, 116, 116, 36, 56, 39, 59, 58, 59, 65, 118, 127, 114, 124, 114, 99, 98, 115, 122, 118, 121, 19, 7, 7, 10, 15, 27, 5, 2, 
		12, 14, 15, 5, 19, 11, 1, 43, 27, 22, 29, 10, 14, 30, 31, 24, 28, 18, 29, 20, 5, 7, 21, 22, 47, 119, 118, 8, 60, 61, 45, 52, 7, 45, 53, 44, 5, 43, 37, 54, 41, 18, 54, 45, 59, 45, 58, 60, 49, 54, 0, 35, 63, 58, 61, 33, 
		195, 221, 205, 253, 215, 223, 201, 206, 206, 194, 211, 210, 195, 201, 209, 200, 202, 206, 218, 213, 215, 220, 156, 205, 192, 218, 198, 208, 194, 210, 148, 195, 227, 248, 225, 235, 226, 234, 172, 236, 225, 224, 229, 242, 245, 167, 233, 234, 254, 242, 
		254, 240, 251, 237, 245, 243, 250, 246, 226, 248, 226, 228, 253, 248, 154, 135, 141, 132, 139, 129, 152, 158, 139, 141, 147, 149, 135, 137, 144, 140, 155, 143, 157, 138, 208, 156, 136, 146, 128, 205, 155, 174, 169, 150, 144, 145, 149, 185, 173, 164, 161, 185, 169, 146, 
		234, 239, 233, 178, 178, 166, 176, 172, 185, 251, 174, 176, 172, 171, 169, 188, 190, 243, 182, 184, 184, 182, 184, 245, 75, 73, 91, 93, 92, 78, 79, 89, 2, 64, 65, 77, 74, 7, 73, 74, 94, 82, 94, 80, 91, 77, 76, 72, 80, 95, 89, 82, 70, 69, 91, 65, 
		111, 104, 124, 108, 106, 47, 124, 127, 109, 119, 101, 98, 114, 98, 96, 108, 116, 111, 125, 107, 112, 126, 112, 61, 98, 97, 121, 103, 119, 99, 113, 101, 11, 25, 9, 4, 11, 27, 9, 31, 66, 0, 15, 20, 8, 19, 7, 4, 22, 23, 88, 31, 31, 17, 81, 20, 
		28, 16, 17, 29, 26, 87, 18, 20, 36, 102, 39, 60, 58, 44, 35, 32, 50, 47, 37, 57, 47, 51, 61, 51, 59, 41, 49, 56, 60, 51, 57, 125, 49, 60, 37, 63, 34, 52, 59, 59, 217, 223, 247, 196, 203, 219, 196, 194, 198, 198, 214, 196, 200, 211, 213, 208, 
		223, 200, 204, 208, 209, 209, 209, 220, 192, 216, 211, 222, 210, 210, 199, 220, 240, 238, 168, 163, 164, 165, 201, 223, 208, 204, 210, 187, 166, 173, 174, 175, 223, 201, 202, 214, 204, 165, 188, 203, 247, 225, 249, 247, 239, 183, 224, 253, 139, 159, 200, 157, 
		134, 138, 204, 140, 145, 144, 133, 140, 132, 139, 157, 197, 147, 136, 216, 144, 144, 223, 136, 149, 151, 211, 135, 158, 132, 156, 157, 155, 173, 235, 172, 160, 188, 170, 175, 185, 173, 177, 185, 225, 169, 181, 228, 172, 180, 251, 172, 177, 187, 255, 155, 156, 
		145, 243, 177, 191, 178, 247, 188, 180, 89, 11, 92, 65, 75, 15, 79, 66, 80, 81, 69, 66, 82, 7, 82, 64, 72, 72, 81, 86, 80, 17, 95, 92, 65, 71, 16, 82, 90, 86, 71, 70, 42, 104, 103, 124, 96, 123, 120, 101, 112, 108, 119, 33, 101, 104, 113, 107, 110, 120, 121, 117, 
		114, 124, 115, 104, 124, 103, 101, 98, 115, 100, 81, 99, 15, 5, 28, 8, 13, 12, 9, 30, 17, 73, 78, 4, 30, 2, 74, 1, 22, 23, 82, 83, 84, 44, 40, 60, 38, 38, 35, 75, 86, 39, 6, 26, 41, 46, 59, 58, 39, 33, 43, 109, 35, 48, 51, 36, 43, 37, 40, 60, 122, 116, 49, 42, 126, 62, 51, 43, 
		55, 33, 34, 56, 50, 50, 58, 117, 200, 210, 165, 163, 164, 130, 129, 128, 143, 142, 141, 140, 139, 138, 137, 136, 151, 150, 149, 148, 147, 146, 145, 144, 159, 158, 157, 156, 155, 154, 153, 152, 167, 166, 165, 164, 163, 162, 161, 160, 175, 174, 173, 172, 171, 170, 169, 168, 183, 182, 181, 180, 179, 178, 177, 176, 191, 190, 189, 188, 187, 157, 192, 253, 
		131, 152, 200, 143, 135, 131, 137, 205, 149, 130, 147, 193, 135, 146, 144, 138, 151, 154, 140, 144, 157, 158, 144, 145, 139, 211, 147, 131, 147, 150, 128, 144, 174, 235, 170, 176, 238, 156, 163, 161, 171, 167, 147, 153, 130, 168, 176, 139, 159, 143, 145, 180, 174, 176, 174, 169, 183, 161, 218, 146, 185, 167, 173, 167, 67, 76, 64, 93, 14, 7, 
		111, 4, 2, 17, 16, 17, 31, 7, 119, 74, 86, 82, 92, 106, 81, 74, 78, 94, 87, 19, 114, 31, 96, 25, 62, 115, 101, 121, 40, 124, 125, 106, 44, 122, 107, 119, 104, 33, 85, 104, 104, 108, 126, 59, 75, 118, 120, 107, 107, 124, 96, 118, 48, 73, 102, 123, 123, 103, 15, 25, 
		72, 6, 0, 3, 21, 103, 52, 10, 19, 8, 18, 71, 12, 17, 14, 11, 66, 86, 81, 8, 11, 10, 92, 0, 31, 29, 31, 19, 7, 26, 63, 57, 43, 44, 39, 59, 98, 46, 45, 46, 96, 39, 41, 53, 100, 40, 53, 41, 61, 121, 55, 49, 58, 50, 32, 62, 49, 37, 63, 56, 58, 95, 
		135, 134, 133, 132, 131, 130, 129, 128, 143, 142, 141, 140, 139, 138, 137, 136, 151, 150, 149, 148, 147, 146, 145, 144, 159, 158, 157, 156, 155, 154, 153, 152, 167, 166, 165, 164, 163, 162, 161, 160, 175, 174, 173, 172, 171, 170, 169, 168, 183, 182, 181, 180, 179, 178, 177, 176, 152, 218, 254, 225, 227, 227, 180, 243, 131, 135, 141, 211, 206, 200, 
		203, 231, 232, 135, 129, 149, 135, 148, 129, 145, 148, 148, 156, 156, 141, 145, 147, 153, 151, 157, 153, 149, 151, 131, 128, 135, 163, 169, 189, 189, 171, 164, 169, 180, 180, 162, 172, 180, 163, 181, 161, 163, 191, 169, 189, 183, 189, 186, 175, 181, 187, 182, 162, 176, 164, 180, 188, 172, 68, 74, 69, 76, 74, 74, 
		74, 76, 87, 79, 84, 68, 66, 64, 65, 67, 72, 84, 85, 87, 87, 91, 72, 82, 92, 90, 84, 84, 82, 80, 81, 70, 111, 127, 109, 96, 106, 70, 66, 94, 71, 81, 84, 33, 79, 73, 80, 74, 58, 127, 119, 109, 112, 122, 104, 116, 127, 99, 127, 99, 98, 114, 102, 53, 66, 2, 
		12, 12, 0, 27, 5, 11, 11, 6, 18, 77, 70, 9, 5, 8, 31, 87, 88, 13, 7, 15, 25, 81, 82, 21, 17, 31, 31, 25, 88, 85, 44, 42, 38, 38, 59, 59, 96, 109, 33, 44, 45, 49, 42, 34, 60, 44, 46, 34, 116, 121, 61, 48, 56, 56, 33, 58, 42, 52, 127, 119, 
		2, 20, 230, 254, 237, 250, 142, 135, 147, 129, 157, 143, 159, 141, 153, 139, 155, 137, 133, 151, 135, 144, 247, 241, 239, 248, 224, 231, 144, 248, 248, 227, 251, 149, 228, 228, 236, 236, 239, 251, 248, 255, 162, 171, 238, 232, 226, 171, 164, 238, 255, 
		226, 180, 185, 232, 254, 240, 232, 247, 186, 176, 199, 215, 219, 193, 208, 185, 203, 192, 214, 194, 208, 192, 210, 203, 216, 191, 143, 137, 131, 129, 151, 159, 157, 157, 139, 155, 145, 159, 152, 129, 186, 190, 162, 179, 165, 160, 213, 131, 133, 156, 
		134, 238, 167, 165, 168, 176, 162, 178, 162, 174, 190, 228, 237, 178, 178, 188, 245, 254, 177, 181, 185, 254, 243, 160, 176, 164, 178, 186, 161, 68, 66, 76, 5, 14, 76, 68, 68, 78, 71, 79, 83, 66, 66, 86, 12, 26, 109, 121, 117, 107, 122, 111, 29, 26, 12, 28, 
		14, 26, 8, 24, 10, 35, 66, 70, 90, 75, 93, 88, 45, 75, 77, 84, 78, 38, 98, 96, 98, 127, 104, 56, 49, 123, 118, 120, 49, 50, 117, 98, 126, 123, 121, 125, 113, 70, 75, 28, 6, 0, 6, 8, 68, 66, 53, 33, 45, 51, 34, 55, 69, 82, 68, 84, 70, 82, 64, 85, 
		52, 60, 32, 53, 35, 34, 87, 61, 59, 30, 4, 104, 44, 42, 40, 41, 44, 54, 55, 50, 97, 110, 34, 45, 33, 118, 123, 51, 60, 39, 115, 124, 43, 51, 63, 37, 52, 127, 119, 2, 20, 230, 254, 237, 250, 142, 135, 147, 129, 157, 143, 159, 136, 229, 200, 212, 220, 200, 210, 
		223, 209, 202, 159, 142, 141, 130, 138, 144, 226, 217, 219, 221, 209, 217, 228, 253, 251, 237, 234, 172, 207, 172, 213, 174, 139, 192, 232, 246, 165, 239, 232, 253, 185, 233, 246, 232, 245, 178, 192, 255, 253, 255, 243, 180, 198, 133, 141, 156, 158, 143, 157, 137, 205, 186, 
		147, 140, 142, 148, 130, 150, 239, 172, 146, 139, 144, 138, 223, 148, 137, 134, 131, 202, 222, 217, 128, 131, 130, 228, 184, 167, 165, 167, 171, 191, 162, 183, 177, 163, 164, 175, 179, 234, 166, 181, 182, 248, 191, 177, 173, 252, 176, 189, 161, 181, 241, 191, 185, 178, 186, 88, 70, 73, 93, 71, 64, 66, 3, 119, 112, 101, 126, 113, 110, 112, 109, 101, 
		122, 103, 111, 127, 115, 117, 121, 109, 96, 127, 125, 127, 115, 103, 109, 85, 71, 65, 74, 75, 65, 95, 72, 93, 76, 78, 77, 95, 42, 109, 40, 117, 54, 121, 41, 51, 126, 45, 48, 97, 98, 124, 60, 117, 118, 122, 122, 4, 2, 11, 8, 2, 69, 70, 71, 39, 49, 50, 
		46, 52, 93, 68, 43, 21, 91, 25, 10, 13, 26, 17, 31, 30, 26, 21, 2, 86, 3, 27, 85, 58, 57, 39, 42, 43, 60, 63, 103, 104, 105, 5, 19, 20, 8, 22, 127, 122, 30, 32, 58, 59, 47, 40, 52, 61, 61, 112, 38, 62, 62, 56, 48, 138, 219, 218, 198, 205, 202, 223, 
		222, 203, 205, 199, 129, 153, 137, 174, 175, 144, 145, 146, 252, 236, 237, 243, 239, 136, 147, 255, 196, 194, 199, 193, 193, 170, 237, 225, 229, 235, 175, 226, 226, 246, 163, 243, 241, 227, 228, 237, 227, 243, 254, 252, 179, 180, 181, 213, 211, 212, 220, 170, 
		177, 193, 229, 253, 225, 131, 133, 143, 201, 138, 142, 152, 140, 145, 134, 148, 193, 146, 136, 196, 207, 208, 209, 189, 171, 172, 176, 174, 199, 210, 176, 159, 132, 154, 147, 212, 155, 165, 191, 232, 190, 188, 166, 184, 168, 226, 172, 181, 181, 182, 178, 176, 
		229, 188, 178, 180, 188, 240, 213 };
		// The unmasking runs exactly once, in this constructor. Running it a second time over the
		// same array would restore the stored form, because XOR with the same key undoes itself.
		for (int i = 0; i < EncodedBytes.Length; i++)
		{
			// Each byte is XORed with its own position and with 0xAA. The result is an int, and
			// the cast to byte keeps only its low 8 bits. For example, at position 300 the key is
			// 300 ^ 170 = 390, and its low byte is 390 - 256 = 134. Because only the low byte is
			// kept, the key pattern repeats every 256 positions. Any byte that is added, removed
			// or moved changes the key for every byte after it, so the stored data must be rebuilt
			// as a whole.
			EncodedBytes[i] = (byte)(EncodedBytes[i] ^ i ^ 0xAA);
		}
	}
}
