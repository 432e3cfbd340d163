    /// <summary>
    /// Pairs a value and same-typed bonus with a modifier; the constructor sets it to 1,
    /// default(Stat) leaves 0.
    /// </summary>
    public struct Stat<T>
    {
        public T Value;
        public T BonusValue;
        public float Modifier;

        public Stat(T value, T bonusValue)
        {
            Value = value;
            BonusValue = bonusValue;
            Modifier = 1f;
        }
    }
