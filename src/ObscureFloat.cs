using System;
using UnityEngine;

/// <summary>
/// Инициализируйте переменную с помощью конструктора ObscureFloat(...) или просто присвойте ей значение типа float 
/// Во всех остальных моментах переменная будет вести себя как тип float – можно производить любые математические операции и при этом  
/// оригинальное значение будет закодировано в памяти.
/// </summary>
public struct ObscureFloat
{
    /// <summary>
    /// Changing this constant makes every stored ObscureValue decode to a different float.
    /// </summary>
    public const int cObfuscator = 17284899;
    /// <summary>
    /// обфусцированное значение
    /// </summary>
    public int ObscureValue;
    /// <summary>
    /// в конструкторе установим зашифрованное значение
    /// </summary>
    /// <param name="actualValue"></param>
    public ObscureFloat(float actualValue)
    {
        ObscureValue = EncodeFloat(actualValue);
    }
    /// <summary>
    /// кодирует float в битовый массив  
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static int EncodeFloat(float value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        int result = tmp[3];              // вытащим каждый байт массива  
        result = (result << 8) + tmp[2];  // сдвинем значение result на 8 бит, добавим второй байт массива  ... и так далее
        result = (result << 8) + tmp[1];
        result = (result << 8) + tmp[0];
        return result ^ cObfuscator;      // выполним операцию исключающее или - будет кодом  
    }
    /// <summary>
    /// декодирует float
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static float DecodeFloat(int value)
    {
        int input = value ^ cObfuscator;           // произведем обратную операцию 
        byte[] tmp = {                             // перенесем значение из временной переменной в массив  
            (byte) (input & 0xFF),                 // половина из которого придет на вход функции BitConverter.ToSingle()  
            (byte) ((input >> 8) & 0xFF),
            (byte) ((input >> 16) & 0xFF),
            (byte) ((input >> 24) & 0xFF)
      };
        return BitConverter.ToSingle(tmp, 0);      // произведет конвертацию в нужный тип с запиской по индексу 0 
    }
    /// <summary>
    /// public свойство для возвращения зашифрованного значения
    /// </summary>
    public float Value
    {
        get
        {
            return DecodeFloat(ObscureValue);
        }
        set
        {
            ObscureValue = EncodeFloat(value);
        }
    }
    /// <summary>
    /// перегружаем операторы +-* а так же операторы инкремента (++) и декремента (--)  
    /// </summary>
    public static ObscureFloat operator +(ObscureFloat f1, float f2)
    {
        return new ObscureFloat(DecodeFloat(f1.ObscureValue) + f2);
    }
    public static ObscureFloat operator +(float f1, ObscureFloat f2)
    {
        return new ObscureFloat(DecodeFloat(f2.ObscureValue) + f1);
    }
    public static ObscureFloat operator +(ObscureFloat f1, ObscureFloat f2)
    {
        return new ObscureFloat(DecodeFloat(f1.ObscureValue) + DecodeFloat(f2.ObscureValue));
    }

    /// <summary>
    /// The - and * overloads take int operands, while + takes float.
    /// </summary>
    public static ObscureFloat operator -(ObscureFloat f1, int f2)
    {
        return new ObscureFloat(DecodeFloat(f1.ObscureValue) - f2);
    }
    public static ObscureFloat operator -(int f1, ObscureFloat f2)
    {
        return new ObscureFloat(f1 - DecodeFloat(f2.ObscureValue));
    }
    public static ObscureFloat operator -(ObscureFloat f1, ObscureFloat f2)
    {
        return new ObscureFloat(DecodeFloat(f1.ObscureValue) - DecodeFloat(f2.ObscureValue));
    }

    public static ObscureFloat operator *(ObscureFloat f1, int f2)
    {
        return new ObscureFloat(DecodeFloat(f1.ObscureValue) * f2);
    }
    public static ObscureFloat operator *(int f1, ObscureFloat f2)
    {
        return new ObscureFloat(f1 * DecodeFloat(f2.ObscureValue));
    }
    public static ObscureFloat operator *(ObscureFloat f1, ObscureInt f2)
    {
        return new ObscureFloat(DecodeFloat(f1.ObscureValue) * DecodeFloat(f2.ObscureValue));
    }

    /// <summary>
    /// Returns a new value; the operand itself is not modified.
    /// </summary>
    public static ObscureFloat operator ++(ObscureFloat f)
    {
        return new ObscureFloat(f.Value + 1);
    }
    public static ObscureFloat operator --(ObscureFloat f)
    {
        return new ObscureFloat(f.Value - 1);
    }
    /// <summary>
    /// еще перегружаем операторы преобразования типов  
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    public static implicit operator float(ObscureFloat f)
    {
        return DecodeFloat(f.ObscureValue);
    }
    public static explicit operator ObscureFloat(float f)
    {
        return new ObscureFloat() { ObscureValue = EncodeFloat(f) };
    }
}
