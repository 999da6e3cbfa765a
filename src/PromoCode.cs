/*
 * Builds and reads 20-character promo codes that carry a product type, server source, speed type,
 * cloth type, vip type and a 32-bit serial in 12 bytes. Generating runs initial, produceCode,
 * useRC4 and myencode in that order. Reading runs mydecode, byteGroup and deRC4, which fills a
 * PresentType and sets its check flag. Each step hands its result to the next through instance
 * fields (BytesForEnc, generateCode, codeStr, serialByte, preCode3), so the steps must keep that
 * order, and two flows sharing one instance would mix their data. All bytes but the last are XORed
 * with a random mask that travels unmasked in byte 11.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class PromoCode {

	public PromoCode() {
	}


	/// <summary>
	/// The four serialCount fields hold the serial's bytes from most to least significant, as split
	/// by serialCount.
	/// </summary>
	private int serialCount1;
	private int serialCount2;
	private int serialCount3;
	private string groups;
	private int gTimes;
	private bool isCorrect;
	private PresentType present;
	private int startSerial;
	
	/// <summary>
	/// preCode1 fills byte 0 only as noise and preCode3 is the XOR mask; initial replaces both with
	/// random values from 1 to 253 before every code. Every payload field must stay within 0..255,
	/// or Convert.ToByte in createCode overflows.
	/// </summary>
	private int preCode1 = 25;
	private int productType = 62;
	private int serverSource = 2;
	private int speedType = 2;
	private int correctCheck = 154;
	private int serialCount4 = 22;
	private int clothType = 11;
	private int vipType = 12;
	private int preCode3 = 125;

	/// <summary>
	/// Scratch buffers for encoding and decoding; every code uses exactly 12 bytes, which is 96
	/// bits.
	/// </summary>
	private char[] serialNumber = new char[12];//serial number
	private byte[] serialByte = new byte[12];//serial byte
	private byte[] BytesForEnc = new byte[12];
	
	private string myBits = string.Empty;
	//encode 32
	private string base32Chars = "ABCDEFGHJKLMNPQRTUVWXYZ123456789";
	/// <summary>
	/// Two 32-symbol alphabets that changeMyCodec can swap into base32Chars; a symbol's position is
	/// its 5-bit value, so a code only decodes with the alphabet it was encoded with.
	/// </summary>
	private string codeA1 = "ABCDEFGHJKLMNPQRTUVWXYZ123456789";
	private string codeA2 = "abcdefghjklmnpqrtuvwxyzABCDEFGHJ";
	
	private string allBits = string.Empty;
	private string generateCode = string.Empty;
	private string codeStr = string.Empty;
	
	private string RC4_key = "<RC4_KEY>";
	
	//present type
	private int[] promo = new int[7];
	private List<string> codeList = new List<string>();
	private int serialSource = 1023212234;
	private List<string> savedCodes = new List<string>();

	public static int codeBase = 32;

	/// <summary>
	/// Any number other than 1 or 2 leaves the current alphabet unchanged.
	/// </summary>
	public void changeMyCodec(int num)
	{
		switch(num)
		{
			case 1:
				base32Chars = codeA1;
				break;
			case 2:
				base32Chars = codeA2;
				break;
		}
	}
	
	/// <summary>
	/// Random.Range with int bounds gives 0..29, so 1 comes back for 16..29, which is 14 times in
	/// 30.
	/// </summary>
	public int randomBit(){
		int rand = UnityEngine.Random.Range (0,30);
		if (rand > 15) {
			return 1;
		} else {
			return 0;
		}
	}
	
	/// <summary>
	/// The int upper bound is exclusive, so values run from 1 to 253 and always fit a byte.
	/// </summary>
	public int randomNum(){
		int rand = UnityEngine.Random.Range (1,254);
		return rand;
	}
	
	/// <summary>
	/// Resets gTimes so createCode writes BytesForEnc from index 0 again; without the reset a
	/// second code would index past 11. It then draws new masks, splits serialSource and sets
	/// correctCheck, which checkCorrect recomputes when the code is read.
	/// </summary>
	public void initial(){
		myBits = string.Empty;
		gTimes = 0;
		preCode1 = randomNum ();
		preCode3 = randomNum ();
		serialCount (serialSource);
		
		// Example: productType 62, serial bytes 1, 2, 3, 4, server 2, cloth 11, speed 2 and vip 12
		// sum to 99, so correctCheck is 99.
		correctCheck = (productType + serialCount1 + serialCount3 + serialCount2 + serialCount4 + serverSource + clothType + speedType + vipType) % 256;
	}
	
	/// <summary>
	/// Takes one 8-digit binary string, appends it to myBits and stores its byte in the next
	/// BytesForEnc slot.
	/// </summary>
	public void createCode(string mybts){
		myBits += mybts;
		BytesForEnc [gTimes] = Convert.ToByte (mybts, 2);
		gTimes++;
	}
	
	public int xor(int a){
		return a ^ preCode3;
	}
	
	/// <summary>
	/// Lays out the bytes as 0 masked preCode1, 1 product, 2 server source, 3 speed, 4 and 5 serial
	/// high bytes, 6 checksum, 7 and 8 serial low bytes, 9 cloth, 10 vip and 11 the mask. deRC4
	/// reads the same positions, so both must change together.
	/// </summary>
	public void produceCode(){
		string productID = Convert.ToString(xor(productType),2).PadLeft(8, '0');
		string myspeed = Convert.ToString(xor(preCode1),2).PadLeft(8, '0');
		string mynum1 = Convert.ToString (xor(serialCount1),2).PadLeft(8,'0');
		string mynum2 = Convert.ToString (xor(serialCount2),2).PadLeft(8,'0');
		string mynum3 = Convert.ToString (xor(correctCheck),2).PadLeft(8,'0');
		string mynum4 = Convert.ToString (xor(serialCount3),2).PadLeft(8,'0');
		string mynum5 = Convert.ToString (xor(serialCount4),2).PadLeft(8,'0');
		string mynum6 = Convert.ToString (xor(serverSource),2).PadLeft(8,'0');
		string mynum7 = Convert.ToString (xor(clothType),2).PadLeft(8,'0');
		string mynum8 = Convert.ToString (xor(speedType),2).PadLeft(8,'0');
		string mynum9 = Convert.ToString (xor(vipType),2).PadLeft(8,'0');
		// The mask stays unmasked so the reader can recover it before undoing the XOR on the other
		// bytes.
		string mynum10 = Convert.ToString(preCode3,2).PadLeft(8, '0');
		
		createCode (myspeed);
		createCode (productID);
		createCode (mynum6);
		createCode (mynum8);
		createCode (mynum1);
		createCode (mynum2);
		createCode (mynum3);
		createCode (mynum4);
		createCode (mynum5);
		createCode (mynum7);
		createCode (mynum9);
		createCode (mynum10);
	}
	
	/// <summary>
	/// Encryption uses the key's ASCII bytes while deRC4 uses its UTF-8 bytes; the two agree only
	/// for keys made of ASCII characters.
	/// </summary>
	public byte[] useRC4(byte[] bs,string mystr){
		RC4 rc4 = new RC4(Encoding.ASCII.GetBytes(mystr));
		return rc4.Encrypt(bs);
	}
	
	/// <summary>
	/// Expands the 12 bytes to 96 binary digits and emits 19 symbols of 5 bits each, covering bits
	/// 0 to 94.
	/// </summary>
	public void myencode(byte[] cm){		
		string tmp_1 = string.Empty;
		string codeSource = string.Empty;
		generateCode = string.Empty;
		for (int i = 0; i < 12; i++) {
			codeSource += Convert.ToString (cm[i], 2).PadLeft (8, '0');
		}	
		for (int i = 0; i < 19; i++) {
			for(int j = 5*i; j < 5*i+5; j++){
				tmp_1 += codeSource[j].ToString();
			}	
			if(tmp_1 != string.Empty){
				generateCode += base32Chars[ Convert.ToInt32(tmp_1.ToString(), 2) ];
			}
			tmp_1 = string.Empty;
		}	
		
		// The 20th symbol carries bit 95 as its top bit and four random bits below it. byteGroup
		// reads only the first 96 bits, so those four bits are dropped and the same bytes can end
		// in up to 16 different last characters.
		string tmp_2 = string.Empty;
		for (int i = 0; i < 4; i++) {
			tmp_2+=randomBit().ToString();
		}
		tmp_1 += codeSource[95].ToString() + tmp_2;
		generateCode += base32Chars[ Convert.ToInt32(tmp_1.ToString(), 2) ];
	}
	
	/// <summary>
	/// Cuts the first 96 binary digits into 12 bytes, stores them in serialByte for deRC4 and
	/// returns them as a 12-character string; input shorter than 96 digits throws.
	/// </summary>
	public string byteGroup(string myCode){
		string tmp_1 = string.Empty;
		
		for (int i = 0; i < 12; i++) {
			for (int j = 8*i; j < 8*i+8; j++) {
				tmp_1 += myCode[j].ToString ();
			}
			if (tmp_1 != string.Empty) {
				serialNumber [i] = (char)Convert.ToInt32 (tmp_1.ToString (), 2);
				serialByte[i] = (byte)Convert.ToInt32 (tmp_1.ToString (), 2);
				tmp_1 = string.Empty;
			}
		}
		
		for(int i = 0; i < 12; i++)
		{
			tmp_1 += serialNumber[i].ToString();
		}
		allBits = tmp_1;
		return tmp_1;
	}
	
	/// <summary>
	/// Maps each of the first 20 characters to its 5-bit position in base32Chars. A character
	/// outside the alphabet adds nothing, which leaves fewer than 96 digits for byteGroup, and
	/// input shorter than 20 characters throws.
	/// </summary>
	public void mydecode(string mystr){
		string tmp = string.Empty;
		for (int i = 0; i < 20; i++) {
			for (int j = 0; j < 32; j++) {
				if (mystr [i] == base32Chars [j]) {
					tmp += Convert.ToString(j, 2).PadLeft(5, '0');
				}
			}
		}		
		codeStr = tmp;
	}
	
	/// <summary>
	/// Byte 11 must be read first, because xor uses preCode3 to unmask every other field.
	/// </summary>
	public void deRC4(byte[] bba,string key){
		RC4 c = new RC4( System.Text.Encoding.UTF8.GetBytes(key));	
		byte[] bb1 = c.Decrypt(bba);
		preCode3 = bb1[11];

		// promo is one shared array handed to each new PresentType, so a later decode also changes
		// the data seen through an earlier result.
		present = new PresentType();
		promo[0] = xor(bb1[1]);//product type
		promo[1] = xor(bb1[2]);//server source
		promo[2] = xor(bb1[3]);//speed type
		promo[3] = xor(bb1[9]);//cloth type
		promo[4] = xor(bb1[10]);//vip type
		promo[5] = getSerial(xor(bb1[4]),xor(bb1[5]),xor(bb1[7]),xor(bb1[8]));//number
		promo[6] = xor(bb1[6]);//check
		present.setData(promo);
		isCorrect = checkCorrect (bb1);
	}
	
	/// <summary>
	/// Splits a serial into big-endian bytes; for example, 16909060 gives 1, 2, 3, 4, and getSerial
	/// rebuilds it. Only non-negative serials give parts within 0..255.
	/// </summary>
	public void serialCount(int myNum){
		serialCount1 = myNum / 16777216;
		serialCount2 = myNum % 16777216 / 65536;
		serialCount3 = myNum % 16777216 % 65536 / 256;
		serialCount4 = myNum % 16777216 % 65536 % 256;
	}
	
	public int getSerial(int x1,int x2,int x3,int x4){
		return x4 + x3 * 256 + x2 * 256 * 256 + x1 * 256 * 256 * 256;
	}
	
	/// <summary>
	/// Sums the unmasked bytes 1 to 10 except 6, which are exactly the terms of correctCheck, and
	/// compares the sum mod 256 with byte 6. Byte 0 and the mask are left out.
	/// </summary>
	public bool checkCorrect(byte[] vn){
		int tmp_1 = 0;
		int tmp_2 = xor (vn[6]);
		for (int i = 0; i < 12; i++) {
			if (i != 0 && i != 6 && i != 11) {
				tmp_1 += xor(vn[i]);
			}
		}
		tmp_1 %= 256;
		if (tmp_1 == tmp_2) {
			present.setCheck(true);
			return true;
		} else {
			present.setCheck(false);
			return false;
		}
	}
	
	/// <summary>
	/// Makes mynum codes for consecutive serials starting at mySerialSource, each with fresh masks,
	/// and decodes each one straight back, so present and isCorrect reflect the last code. codeList
	/// is cleared after the loop, so the codes are not kept past the call.
	/// </summary>
	public void moreProduce(int mynum,int myProductType,int mySerialSource,int myServerSource,int myClothType,int mySpeedType,int myVipType){
		serialSource = mySerialSource;
		startSerial = mySerialSource;
		productType = myProductType;
		serverSource = myServerSource;
		clothType = myClothType;
		speedType = mySpeedType;
		vipType = myVipType;

		for (int i = 0; i < mynum; i++) {
			initial();
			produceCode ();
			myencode (useRC4 (BytesForEnc, RC4_key));
			serialSource += 1;
			codeList.Add(generateCode);
			mydecode(generateCode);
			byteGroup(codeStr);
			deRC4(serialByte, RC4_key);
		}
		codeList.Clear();
	}
	
	/// <summary>
	/// Needs at least 20 characters in the current alphabet. A code whose checksum does not match
	/// comes back with getCheck() false rather than an exception.
	/// </summary>
	public PresentType getPresent(string myString){
		mydecode(myString);
		byteGroup(codeStr);
		deRC4(serialByte,RC4_key);
		return present;
	}

	/// <summary>
	/// Appends the 32 fixed codes to savedCodes on each call and returns that same list, so a
	/// second call yields 64 entries.
	/// </summary>
	public List<string> preSave(){
		savedCodes.Add("<PROMO_CODE_01>");
		savedCodes.Add("<PROMO_CODE_02>");
		savedCodes.Add("<PROMO_CODE_03>");
		savedCodes.Add("<PROMO_CODE_04>");
		savedCodes.Add("<PROMO_CODE_05>");
		savedCodes.Add("<PROMO_CODE_06>");
		savedCodes.Add("<PROMO_CODE_07>");
		savedCodes.Add("<PROMO_CODE_08>");
		savedCodes.Add("<PROMO_CODE_09>");
		savedCodes.Add("<PROMO_CODE_10>");
		savedCodes.Add("<PROMO_CODE_11>");
		savedCodes.Add("<PROMO_CODE_12>");
		savedCodes.Add("<PROMO_CODE_13>");
		savedCodes.Add("<PROMO_CODE_14>");
		savedCodes.Add("<PROMO_CODE_15>");
		savedCodes.Add("<PROMO_CODE_16>");
		savedCodes.Add("<PROMO_CODE_17>");
		savedCodes.Add("<PROMO_CODE_18>");
		savedCodes.Add("<PROMO_CODE_19>");
		savedCodes.Add("<PROMO_CODE_20>");
		savedCodes.Add("<PROMO_CODE_21>");
		savedCodes.Add("<PROMO_CODE_22>");
		savedCodes.Add("<PROMO_CODE_23>");
		savedCodes.Add("<PROMO_CODE_24>");
		savedCodes.Add("<PROMO_CODE_25>");
		savedCodes.Add("<PROMO_CODE_26>");
		savedCodes.Add("<PROMO_CODE_27>");
		savedCodes.Add("<PROMO_CODE_28>");
		savedCodes.Add("<PROMO_CODE_29>");
		savedCodes.Add("<PROMO_CODE_30>");
		savedCodes.Add("<PROMO_CODE_31>");
		savedCodes.Add("<PROMO_CODE_32>");
		return savedCodes;
	}
}



/// <summary>
/// Holds the seven decoded values in the order product, server source, speed, cloth, vip, serial,
/// checksum, plus whether the checksum matched.
/// </summary>
public class PresentType{
	
	private bool check;
	public int[] data = new int[7];

	public void setData (int[] newData)
	{
		// Keeps the caller's array itself, not a copy.
		data = newData;
	}
	
	public int[] getData(){
		return data;
	}
	
	public void setCheck(bool mycheck){
		check = mycheck;
	}

	public bool getCheck(){
		return check;
	}

}
