/*
 * Small math helpers: an integer power that treats negative exponents as zero, and a pick of the
 * signed value with the largest magnitude.
 */
using UnityEngine;

public static class F {

	public static float PowNatural(float n, int exp) {
		float result = n;

		exp = Mathf.Max(exp, 0);

		if (exp == 0) {
			result = 1;
		} else if (exp == 2) {
			result = n * n;
		} else if (exp > 2) {
			// Iteration 0 is skipped, so n is multiplied in exp-1 more times: n=2, exp=3 gives 4,
			// then 8.
			for (int i = 0; i < exp; i++) {
				if (i > 0) {
					result *= n;
				}
			}
		}

		return result;
	}

    public static float MaxAbs(params float[] nums) {
        // Empty input returns 0, and on equal magnitudes the first value is kept, so (3, -5, 5)
        // gives -5.
        float largest = 0;

        for (int i = 0; i < nums.Length; i++) {
            if(Mathf.Abs(nums[i]) > Mathf.Abs(largest)) {
                largest = nums[i];
            }
        }

        return largest;
    }
}
