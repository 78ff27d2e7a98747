/*
 * Represents an amount of a currency type as a BigInteger, with serializable forms that store the
 * amount as a decimal string. SerializedBigInteger keeps the string as the saved field and caches
 * the parsed number, so a deserialized instance reparses on its first GetValue.
 */
using System;
using System.Numerics;
using UnityEngine;

namespace GalaxyMerge.Model
{
    public struct Currency
    {
        public BigInteger Amount;
        public CurrencyType Type;

        public Currency(BigInteger amount, CurrencyType type)
        {
            this.Amount = amount;
            this.Type = type;
        }

        /// <summary>
        /// The struct arrives as a copy, so the caller's value is untouched. For example, 150 of a
        /// type times 3 returns 450 of the same type.
        /// </summary>
        public static Currency operator *(Currency currency, BigInteger m)
        {
            currency.Amount *= m;
            return currency;
        }
    }
    
    [Serializable]
    public class SerializedCurrency
    {
        public SerializedBigInteger Amount;
        public CurrencyType Type;
        
        public Currency GetCurrency()
        {
            return new Currency(GetAmount(), Type);
        }

        public BigInteger GetAmount()
        {
            return Amount.GetValue();
        }
        public SerializedCurrency(BigInteger amount, CurrencyType type)
        {
            Type = type;
            
            Amount = new SerializedBigInteger(amount);
        }
        
    }
    
    [Serializable]
    public class SerializedBigInteger
    {
        public string Value;
        
        /// <summary>
        /// Not saved, so after loading only Value is set and the cache is empty.
        /// </summary>
        [NonSerialized]
        private BigInteger? _value;

        public SerializedBigInteger(string txt)
        {
            Value = txt;
            // On bad text, the text is still kept and the cache stays empty, so GetValue tries
            // again and falls back to 0.
            if (!BigInteger.TryParse(Value, out BigInteger result))
            {
                Debug.LogError("Can't parse BigInteger: " + txt);
                return;
            }

            _value = result;
        }

        public SerializedBigInteger()
        {
            
        }

        public SerializedBigInteger(BigInteger value)
        {
            this.Value = value.ToString();
            _value = value;
        }

        public void Set(BigInteger amount)
        {
            Value = amount.ToString();
            _value = amount;
        }

        public void Increment(BigInteger amount)
        {
            _value = GetValue() + amount;
            Value = _value.ToString();
        }
        
        public BigInteger GetValue()
        {
            if (!_value.HasValue)
            {
                // A failed parse, including a null Value left by the parameterless constructor,
                // caches 0 and logs only on this first read.
                if (!BigInteger.TryParse(Value, out BigInteger result))
                {
                    Debug.LogError("Can't parse BigInteger " + Value);
                }
                _value = result;
            }

            return _value.Value;
        }
    }
}
