/*
 * Counts and splits the decimal digits of an int; for example, 345 gives 3 and [3,4,5].
 */
using UnityEngine;

public class TextUtils : MonoBehaviour {

	public static int GetNumberOfCharacter(int number){
		int numberOfDigits = 1;
		float div = number;
		while((div = div/10) >= 1){
			numberOfDigits++;
		}
		return numberOfDigits;
	}

	public static int[] GetDigits(int number){
		int currentNumber = number;
		int numberOfDigits = GetNumberOfCharacter(number);
		int[] digits = new int[numberOfDigits];

		int digitIndex = numberOfDigits-1;

		if(currentNumber > 0){
			while(currentNumber>0){
				int digit = currentNumber%10;
				digits[digitIndex--] = digit;
				currentNumber/=10;
			}
		}else{
			// Zero and negative numbers both yield the single digit 0.
			digits[0] = 0;
		}
		return digits;
	}
}
