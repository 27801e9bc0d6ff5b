/*
 * Converts NLua tables into .NET arrays and dictionaries. Both converters return null for a null
 * or empty table. The array converter fills mismatched elements with default values, while the
 * dictionary converter logs any type mismatch or conversion error and returns null. Numeric keys
 * and values are expected as boxed doubles and are narrowed by ConvertDouble2Template.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace ASEInteractive
{
        public class LuaConvertEx
        {
                public static T[] LuaTable2Array<T>(NLua.LuaTable table)
                {
                        if (table == null || table.Values == null || table.Values.Count <= 0)
                        {
                                return null;
                        }
                        ICollection col = table.Values;
                        var arr = new T[col.Count];
                        var i = 0;

                        foreach (var row in col)
                        {
                                // The is-test needs an exact match on the boxed type, so a
                                // non-matching entry (for example a boxed double with T = int)
                                // becomes default(T) rather than being skipped. The array length
                                // always equals the value count.
                                if (row is T)
                                {
                                        arr[i] = (T)row;
                                }
                                else
                                {
                                        arr[i] = default(T);
                                }
                                ++i;
                        }
                        return arr;
                }

				public static Dictionary<TKey,TValue> LuaTable2Dictionary<TKey,TValue>(NLua.LuaTable table) where TKey : IConvertible where TValue : IConvertible
				{
						if (table == null || table.Values == null || table.Values.Count <= 0)
                        {
                                Debug.LogError("LuaTable2Dictionary Error!Table is null, or values are null, or count less than or equal to 0");
                                return null;
                        }
						Dictionary<TKey,TValue> rlt = new Dictionary<TKey, TValue>();
						try{

						// A numeric TKey or TValue requires a double on the Lua side, which is
						// then converted. Any other type must already be exactly the requested
						// type, so byte or decimal, which are not in the numeric list, need an
						// exact match.
						bool isKeyNumberType = IsNumberType(typeof(TKey));
						bool isValueType = IsNumberType(typeof(TValue));
						foreach (var key in table.Keys)
						{
								if(isKeyNumberType)
								{
										if(!(key is double))
										{
												Debug.LogError("LuaTable2Dictionary Error!Key's type is not double!");
												return null;
										}
								}
								else
								{
										if(!(key is TKey))
										{
												Debug.LogErrorFormat("LuaTable2Dictionary Error!Key's type is not {0}!",typeof(TKey));
												return null;
										}
								}
								var value =  table[key];
								if(isValueType)
								{
										if(!(value is double))
										{
												Debug.LogError("LuaTable2Dictionary Error!Value's type is not double!");
												return null;
										}
								}
								else
								{
										if(!(value is TValue))
										{
												Debug.LogErrorFormat("LuaTable2Dictionary Error!Value's type is not {0}!",typeof(TValue));
												return null;
										}
								}

								if(isKeyNumberType && isValueType)
								{
										// Convert.ChangeType rounds to the nearest integer, so key
										// 2.7 with TKey = int becomes 3. If two keys round to the
										// same value, or a value overflows the target type, the
										// exception is caught below and the whole result is null.
										rlt.Add(ConvertDouble2Template<TKey>((double)key),ConvertDouble2Template<TValue>((double)value));
								}
								else if(isKeyNumberType)
								{
										rlt.Add(ConvertDouble2Template<TKey>((double)key),(TValue)value);
								}
								else if(isValueType)
								{
										rlt.Add((TKey)key,ConvertDouble2Template<TValue>((double)value));
								}
								else
								{
										rlt.Add((TKey)key,(TValue)value);
								}
						}

						}catch(Exception e)
						{
								Debug.LogError(e);
								return null;
						}

						return rlt;
				}

				static bool IsNumberType(Type t)
				{
						if(t == null)
						{
								return false;
						}
						return t == typeof(int) || t == typeof(float) || t == typeof(double) || t == typeof(short) || t == typeof(long) || t == typeof(ushort) || t== typeof(uint) || t== typeof(ulong);
				}

				static T ConvertDouble2Template<T>(object value) where T : IConvertible
				{
						return (T)Convert.ChangeType(value,typeof(T));
				}
        }
}
