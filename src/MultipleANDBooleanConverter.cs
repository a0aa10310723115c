/*
 * Combines up to four WPF multi-binding values into one boolean AND, where each value can first be
 * inverted by its matching Not1–Not4 flag. Convert walks the values in order, and Not maps each
 * counted position to its flag; conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Connect
{
  public class MultipleANDBooleanConverter : IMultiValueConverter
  {
    private bool not1;
    private bool not2;
    private bool not3;
    private bool not4;

    public bool Not1
    {
      get
      {
        return this.not1;
      }
      set
      {
        this.not1 = value;
      }
    }

    public bool Not2
    {
      get
      {
        return this.not2;
      }
      set
      {
        this.not2 = value;
      }
    }

    public bool Not3
    {
      get
      {
        return this.not3;
      }
      set
      {
        this.not3 = value;
      }
    }

    public bool Not4
    {
      get
      {
        return this.not4;
      }
      set
      {
        this.not4 = value;
      }
    }

    /// <summary>
    /// Index 1 to 4 selects a flag; any other index throws, so a fifth counted value fails the
    /// conversion.
    /// </summary>
    public bool Not(int nNotIndex)
    {
      switch (nNotIndex)
      {
        case 1:
          return this.Not1;
        case 2:
          return this.Not2;
        case 3:
          return this.Not3;
        case 4:
          return this.Not4;
        default:
          throw new NotSupportedException();
      }
    }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Starts true, so an empty or all-unset array yields true.
      bool flag1 = true;
      int nNotIndex = 1;
      foreach (object obj in values)
      {
        // Unset values are skipped without advancing the index, so flags line up with the set
        // values only.
        if (obj != DependencyProperty.UnsetValue)
        {
          if (obj is bool)
          {
            bool flag2 = (bool) obj;
            // With inputs true and false and Not2 set, true^false and false^true both give true,
            // so the result is true.
            flag1 &= flag2 ^ this.Not(nNotIndex);
          }
          else
          {
            bool? nullable = (bool?) obj;
            if (!nullable.HasValue)
            {
              // A null value counts as false, so it contributes just its flag.
              flag1 &= this.Not(nNotIndex);
            }
            else if (nullable.HasValue)
            {
              flag1 &= nullable.Value ^ this.Not(nNotIndex);
            }
          }
          ++nNotIndex;
        }
      }
      return (object) flag1;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
