using System.Collections.Generic;

public class BonusResponse
{
    public struct Kind
    {
        public RewardType value;

        public static implicit operator Kind(RewardType value)
        {
            return new Kind { value = value };
        }

        public static implicit operator RewardType(Kind kind)
        {
            return kind.value;
        }

        public static bool operator ==(Kind a, RewardType b)
        {
            return a.value == b;
        }

        public static bool operator !=(Kind a, RewardType b)
        {
            return a.value != b;
        }

        public static bool operator ==(RewardType a, Kind b)
        {
            return a == b.value;
        }

        public static bool operator !=(RewardType a, Kind b)
        {
            return a != b.value;
        }

        public static bool operator ==(Kind a, RewardKind b)
        {
            return a.value == (b == RewardKind.Ruby ? RewardType.RUBIES : b == RewardKind.Life ? RewardType.LIFE : RewardType.BOOSTER);
        }

        public static bool operator !=(Kind a, RewardKind b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Kind && ((Kind)obj).value == value;
        }

        public override int GetHashCode()
        {
            return (int)value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public string id;
    public Kind rewardType;
    public int amount;
    public int day;
    public List<BonusResponse> config;

    public override string ToString()
    {
        return string.Format("Bonus {0} day {1}: {2} x{3}", id, day, rewardType, amount);
    }
}
