/*
 * Stores a non-negative integer in base 1000, with one three-digit group per unit label, lowest
 * group first. For example, 1,234,567 is {567, 234, 1, 0, ...}, and group i is labelled units[i].
 * The string and ulong Set overloads parse text into groups. Add, Decrease and Multiply change the
 * instance in place and return it for chaining, while the static helpers work on a copy. Output is
 * plain digits, comma-grouped digits, or a short form with a unit suffix, and comparisons scan
 * from the highest group down.
 */
using System.Linq;

/// <summary>
/// 大数值
/// </summary>
public class LargeNum
{
    /// <summary>
    /// 数据值
    /// </summary>
    int[] nums;

    /// <summary>
    /// 清0
    /// </summary>
    public void Clear()
    {
        // Zeroes every group in place. Set(string) calls it before parsing and whenever parsing
        // fails, so bad input leaves the value at zero.
        for (int i = 0; i < nums.Length; i++)
        {
            nums[i] = 0;
        }
    }
    /// <summary>
    /// 单位
    /// </summary>
    string[] units = new string[] {"","k", "m", "b", "t","aa", "ab", "ac", "ba", "bb", "bc", "ca", "cb", "cc"};

    /// <summary>
    /// 默认构造函数
    /// </summary>
    /// <returns></returns>
    public static LargeNum ZERO { get { return new LargeNum(); } }

    public LargeNum()
    {
        // One group per unit label gives 14 groups, so the value can hold at most 42 digits.
        nums = new int[units.Length];
        Clear();
    }
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="value">大数值</param>
    public LargeNum(LargeNum value) : this()
    {
        Set(value);
    }
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="value">普通数值</param>
    public LargeNum(ulong value) : this()
    {
        Set(value);
    }
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="value">字符串</param>
    public LargeNum(string value) : this()
    {
        Set(value);
    }
    /// <summary>
    /// 设置值
    /// </summary>
    /// <param name="value">大数值</param>
    public LargeNum Set(LargeNum value)
    {
        // Copies the other value's group values into this instance's own array, so the two do not
        // share storage afterwards.
        System.Array.Copy(value.nums, this.nums, this.nums.Length);
        return this;
    }
    /// <summary>
    /// 设置值
    /// </summary>
    /// <param name="value">字符串</param>
    public LargeNum Set(string value)
    {
        Clear();
        string[] nums = splitString(value);
        // Input with more groups than this value can hold leaves it at zero instead of truncating.
        if (nums.Length > this.nums.Length)
        {
            return this;
        }
        int index = 0;
        // Pieces are read from the last one, which is the lowest group: "12,345" gives nums[0] =
        // 345 and nums[1] = 12.
        for (int i = nums.Length - 1; i >= 0; i--)
        {
            // A piece that is not an integer zeroes the whole value.
            if (!int.TryParse(nums[i], out this.nums[index]))
            {
                Clear();
                return this;
            }
            index++;
            if (index >= this.nums.Length && i > 0)
            {
                Clear();
                return this;
            }
        }
        return this;
    }
    /// <summary>
    /// 设置值
    /// </summary>
    /// <param name="value">ulong值</param>
    public LargeNum Set(ulong value)
    {
        // "N0" in the invariant culture inserts commas, whatever the device's culture, so 1234567
        // becomes "1,234,567" and is split on them.
        return Set(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N0}", value));
    }
    /// <summary>
    /// 分割字符串 “1,234,567”
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private string[] splitString(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new string[0];
        }
        // Comma-separated input is split as is, and each piece becomes one group.
        if (str.Contains(','))
        {
            return str.Split(',');
        }

        // Otherwise unit suffixes, E+ notation and decimals are first turned into a plain digit
        // string, and an empty result means zero.
        unitTo000(ref str);
        if (str.Length == 0)
        {
            return new string[0];
        }

        var list = new System.Collections.Generic.List<string>();
        // Digits are cut into threes from the left, and the first piece takes the remainder. For
        // example, "1234567" gives len 1 and cnt 2, so the pieces are "1", "234", "567". A length
        // divisible by 3, such as "123456", takes len 3 and cnt 1, giving "123", "456".
        var len = str.Length % 3;
        var cnt = str.Length / 3;
        if(len == 0)
        {
            len = 3;
            cnt -=1;
        }
        var stIdx = 0;
        list.Add(str.Substring(stIdx, len));
        stIdx = len;

        for (int i = 0; i < cnt; i++)
        {
            list.Add(str.Substring(stIdx, 3));
            stIdx += 3;
        }
        return list.ToArray();
    }
    /// <summary>
    /// 把单位转换成3位数字 "1.67E+14" "43500000000m" "5m"
    /// </summary>
    /// <param name="str"></param>
    private void unitTo000(ref string str)
    {
        var unitIdx = -1;   // 单位下标
        var dotIdx = -1;    // 点下标

        // Checking from the highest index down makes two-letter units such as "ab" match before
        // the single "b" they end with; index 0, the empty unit, is never tested.
        for (int i = units.Length - 1; i > 0; i--)
        {
            if (str.EndsWith(units[i]))
            {
                unitIdx = i;
                // Each unit step is worth three zeros. "5m" (index 2) becomes "5" followed by six
                // zeros, and "1.5k" keeps its fraction digits: "1" + "5" + "00" = "1500". Fraction
                // digits beyond cnt are dropped.
                int cnt = unitIdx * 3;
                str = str.Remove(str.Length - units[i].Length);
                var subsplit = str.Split('.');
                if (subsplit.Length > 1)
                {
                    if (subsplit[1].Length > cnt)
                    {
                        str = subsplit[0] + subsplit[1].Substring(0, cnt);
                    }
                    else
                    {
                        str = subsplit[0] + subsplit[1] + new string('0', cnt - subsplit[1].Length);
                    }
                }
                else
                {
                    str = str + new string('0', cnt);
                }
                return;
            }
        }
        // Scientific notation: "1.67E+14" splits into "1.67" and 14, and the fraction "67" is
        // padded with 12 zeros after "1", giving 167 followed by 12 zeros.
        var dIdx = str.IndexOf("E+", System.StringComparison.OrdinalIgnoreCase);
        if (dIdx > 0)
        {
            string numStr = str.Substring(0, dIdx);
            string countStr = str.Substring(dIdx + 2);
            double num = 0;
            int count = 0;
            // If the mantissa or exponent fails to parse, or the exponent is negative, the string
            // is emptied and the value becomes zero.
            if (double.TryParse(numStr, out num) && int.TryParse(countStr, out count) && count >= 0)
            {
                dotIdx = numStr.IndexOf('.');
                if (dotIdx >= 0)
                {
                    var subsplit = numStr.Split('.');
                    if (subsplit[1].Length >= count)
                    {
                        str = subsplit[0] + subsplit[1].Substring(0, count);
                    }
                    else
                    {
                        str = subsplit[0] + subsplit[1] + new string('0', count - subsplit[1].Length);
                    }
                }
                else
                {
                    str = numStr + new string('0', count);
                }
            }
            else
            {
                str = "";
            }
            return;
        }
        // Plain decimals are truncated, not rounded, so "12.9" becomes "12".
        dotIdx = str.IndexOf('.');
        if (dotIdx >= 0)
        {
            str = str.Remove(dotIdx);
        }
    }

    /// <summary>
    /// 加一个大数
    /// </summary>
    /// <param name="n"></param>
    /// <returns></returns>
    public LargeNum Add(LargeNum n)
    {
        int v = 0;
        for (int i = 0; i < nums.Length; i++)
        {
            // Groups are added lowest first, and each carry goes into the next group before that
            // group is summed. For example, 999 + 1 stores 0 and adds 1 to the group above. A
            // carry out of the top group is discarded.
            v = nums[i] + n.nums[i];
            nums[i] = v % 1000;
            if (i + 1 < nums.Length)
            {
                nums[i + 1] += (v / 1000);
            }
        }
        return this;
    }
    public LargeNum Add(string s)
    {
        return this.Add(new LargeNum(s));
    }
    public LargeNum Add(ulong v)
    {
        return this.Add(new LargeNum(v));
    }
    /// <summary>
    /// 减一个大数
    /// </summary>
    /// <param name="n"></param>
    /// <returns></returns>
    public LargeNum Decrease(LargeNum n)
    {
        int v = 0;
        for (int i = 0; i < nums.Length; i++)
        {
            // Borrowing example: for 1,000 - 1, v is -1 in group 0, so 999 is stored and group 1
            // drops from 1 to 0. A borrow out of the top group is dropped, so n should not exceed
            // this value.
            v = nums[i] - n.nums[i];
            if (v >= 0)
            {
                nums[i] = v ;
            }
            else
            {
                nums[i] = v + 1000;
                if (i + 1 < nums.Length)
                {
                    nums[i + 1]--;
                }
            }
        }
        return this;
    }
    public LargeNum Decrease(string s)
    {
        return this.Decrease(new LargeNum(s));
    }
    public LargeNum Decrease(ulong v)
    {
        return this.Decrease(new LargeNum(v));
    }

    /// <summary>
    /// 是否为0
    /// </summary>
    public bool isZero
    {
        get
        {
            for (int i = 0; i < nums.Length; i++)
            {
                if (nums[i] != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
    /// <summary>
    /// 大数乘法
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public LargeNum Multiply(double val)
    {
        // Negative factors and a zero value return the instance unchanged.
        if (val < 0 || isZero)
        {
            return this;
        }
        if (val == 0)
        {
            Set(0);
        }
        var arr = new double[nums.Length];

        // Each group is scaled as a double. Fractions are then pushed down from the top, each
        // worth 1000 times as much one group lower. Finally each group is truncated to int from
        // the bottom up, with carries moving upward. Example: 1,500 × 1.5 gives {750, 1.5}, then
        // {1250, 1}, then 250 with a carry of 1, which is 2,250.
        for (int i = 0; i < nums.Length; i++)
        {
            arr[i] = nums[i] * val;
        }
        for (int i = arr.Length - 1; i > 0; i--)
        {
            var t = (ulong)arr[i];
            var v = arr[i] - t;
            arr[i] = t;
            arr[i - 1] += v * 1000;
        }
        for (int i = 0; i < arr.Length; i++)
        {
            int v = (int)arr[i];
            nums[i] = v % 1000;
            if (i + 1 < arr.Length)
            {
                arr[i + 1] += v / 1000;
            }
        }
        
        return  this;
    }
    public LargeNum Multiply(ulong val)
    {
        if (isZero)
        {
            return this;
        }
        if (val == 0)
        {
            Set(0);
        }
        ulong v = 0;
        // Works from the top group down so carries land in groups that have already been
        // multiplied. Example: {500, 1} × 3 sets group 1 to 3, then group 0 gives 1500, stores 500
        // and adds 1 to group 1, giving 4,500.
        for (int i = nums.Length - 1; i >= 0; i--)
        {
            v = (ulong)this.nums[i] * val;
            this.nums[i] = (int)(v % 1000);
            v /= 1000;
            for (int j = i + 1; v > 0 && j < nums.Length; v /= 1000, j++)
            {
                v = (ulong)this.nums[j] + v;
                this.nums[j] = (int)(v % 1000);
            }
        }
        return this;
    }
    /// <summary>
    /// 以字符串形式转为文字
    /// </summary>
    /// <returns></returns>
    public string ToShortString()
    {
        // Shows the highest non-zero group with its unit. When the group below is at least 5, it
        // is added as up to two decimals: 1,234,567 gives "1.23m", but 1,004,000 gives "1m". Zero
        // prints "0".
        int index = 0;
        for (int i = nums.Length - 1; i >= 0; i--)
        {
            if (nums[i] != 0)
            {
                index = i;
                break;
            }
        }
        if (index > 0)
        {
            var lowerIndex = index - 1;
            if (nums[lowerIndex] >= 5)
            {
                return string.Format("{0:#.##}{1}", nums[index] + nums[lowerIndex] / 1000f, units[index]);
            }
        }
        return string.Format("{0}{1}", nums[index], units[index]);
    }
    /// <summary>
    /// 带逗号,以字符串形式转为文字
    /// </summary>
    /// <returns></returns>
    public string ToStringN()
    {
        // The scan stops at index 0 even when every group is zero, so zero prints as "0". Lower
        // groups are padded to three digits: {7, 5} prints "5,007".
        int index = nums.Length - 1;

        for (; index > 0; index--)
        {
            if (nums[index] != 0)
            {
                break;
            }
        }
        string str = nums[index].ToString();
        for (int i = index - 1; i >= 0; i--)
        {
            str += string.Format(",{0:D3}", nums[i]);
        }
        return str;
    }
    /// <summary>
    /// 以字符串形式转为文字
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Same scan as ToStringN but without separators, so 5,007 prints "5007".
        int index = nums.Length - 1;
        for (; index > 0; index--)
        {
            if (nums[index] != 0)
            {
                break;
            }
        }
        string str = nums[index].ToString();
        for (int i = index - 1; i >= 0; i--)
        {
            str += string.Format("{0:D3}", nums[i]);
        }
        return str;
    }
    public static LargeNum Add(LargeNum n, params LargeNum[] ns)
    {
        // Works on a copy, so neither n nor the values in ns are changed.
        LargeNum ret = new LargeNum(n);
        foreach (var obj in ns)
        {
            ret.Add(obj);
        }
        return ret;
    }
    public static LargeNum Decrease(LargeNum n, params LargeNum[] ns)
    {
        LargeNum ret = new LargeNum(n);
        foreach (var obj in ns)
        {
            ret.Decrease(obj);
        }
        return ret;
    }
    public static string ToString(LargeNum n)
    {
        return n.ToString();
    }
    public static string ToString(ulong n)
    {
        return ToString(new LargeNum(n));
    }
    public static string ToShortString(LargeNum n)
    {
        return n.ToShortString();
    }
    public static string ToShortString(ulong n)
    {
        return ToShortString(new LargeNum(n));
    }

    /// <summary>
    /// 是否等于 大数
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool Equals(LargeNum value)
    {
        // Compares every group. This overloads rather than overrides object.Equals, so == still
        // compares references.
        for (int i = 0; i < nums.Length; i++)
        {
            if (nums[i] != value.nums[i])
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 是否等于 ulong
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool Equals(ulong value)
    {
        return Equals(new LargeNum(value));
    }
    /// <summary>
    /// 是否大于 大数
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool LargerThan(LargeNum value)
    {
        // Finds the highest group where either value is non-zero, then compares downward. The
        // first differing group decides, and equal values return false.
        int index = nums.Length - 1;
        for (int i = index; i >= 0; i--)
        {
            if (nums[i] != 0 || value.nums[i] != 0)
            {
                index = i;
                break;
            }
        }
        for (int i = index; i >= 0; i--)
        {
            if (nums[i] > value.nums[i])
            {
                return true;
            }
            else if (nums[i] < value.nums[i])
            {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// 是否大于 ulong
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool LargerThan(ulong value)
    {
        return LargerThan(new LargeNum(value));
    }
    /// <summary>
    /// 是否小于 大数
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool LitterThan(LargeNum value)
    {
        // Mirror of LargerThan, and it also returns false for equal values.
        int index = nums.Length - 1;
        for (int i = index; i >= 0; i--)
        {
            if (nums[i] != 0 || value.nums[i] != 0)
            {
                index = i;
                break;
            }
        }
        for (int i = index; i >= 0; i--)
        {
            if (nums[i] < value.nums[i])
            {
                return true;
            }
            else if (nums[i] > value.nums[i])
            {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// 是否小于 ulong
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool LitterThan(ulong value)
    {
        return LitterThan(new LargeNum(value));
    }
}
