/*
 * Resolves a dot-separated member path, which may hold bracketed indexer segments, against a
 * source object and caches every value along the way. It reports changes of the final value
 * through OnSourceValueChanged. Setting any configuration property re-runs UpdatePropertyList.
 * That method re-parses the path, walks the chain through PropertySupport, re-subscribes to
 * PropertyChanged and CollectionChanged on the cached objects, and raises the event with the old
 * and new value. GetValue reads the cached end of the chain through the converter, and SetValue
 * writes back onto the second-to-last cached object. Change notifications either patch the last
 * cached value or re-resolve the whole chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Collections.Specialized;

namespace SRInteractiveBaseLib
{
    public class Binding : IDisposable
    {
        object source;
        public object Source
        {
            get
            {
                return source;
            }
            set
            {
                // The comparison is by reference for object, so an equal but distinct value still
                // re-resolves the path.
                if (source == value)
                {
                    return;
                }
                source = value;
                // Re-resolving raises OnSourceValueChanged even when the resolved value is the
                // same as before.
                UpdatePropertyList();
            }
        }

        string path;
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                if (path == value)
                {
                    return;
                }
                path = value;
                UpdatePropertyList();
            }
        }

        /// <summary>
        /// Returned by GetValue in place of a null result, including a null produced by the
        /// converter; setting it also re-resolves the path and raises the event.
        /// </summary>
        object targetNullValue;
        public object TargetNullValue
        {
            get
            {
                return targetNullValue;
            }
            set
            {
                if (targetNullValue == value)
                {
                    return;
                }
                targetNullValue = value;
                UpdatePropertyList();
            }
        }

        /// <summary>
        /// Returned by GetValue whenever the path did not resolve: null source, empty path, null
        /// intermediate value or an exception during lookup.
        /// </summary>
        object fallBackValue;
        public object FallBackValue
        {
            get
            {
                return fallBackValue;
            }
            set
            {
                if (fallBackValue == value)
                {
                    return;
                }
                fallBackValue = value;
                UpdatePropertyList();
            }
        }

        IValueConverter converter;
        public IValueConverter Converter
        {
            get
            {
                return converter;
            }
            set
            {
                if (converter == value)
                {
                    return;
                }
                converter = value;
                UpdatePropertyList();
            }
        }
        /// <summary>
        /// Passed unchanged to both Convert and ConvertBack.
        /// </summary>
        object converterParameter;
        public object ConverterParameter
        {
            get
            {
                return converterParameter;
            }
            set
            {
                if (converterParameter == value)
                {
                    return;
                }
                converterParameter = value;
                UpdatePropertyList();
            }
        }

        /// <summary>
        /// Raised with the old and new GetValue results after every re-resolve and after a targeted
        /// update of the last segment; Dispose drops all subscribers.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> OnSourceValueChanged;

        /// <summary>
        /// Segment names in path order, with each indexer kept as its own entry including brackets,
        /// e.g. "Grid[1][2].Name" gives Grid, [1], [2], Name.
        /// </summary>
        List<string> propertyList = new List<string>();
        /// <summary>
        /// Entry 0 is Source and entry i+1 is the value read with propertyList[i] from entry i, so
        /// a resolved path has one more entry than propertyList; a walk that stops early leaves
        /// only the prefix it read.
        /// </summary>
        List<object> propertyValueList = new List<object>();

        /// <summary>
        /// Set only by the constructors, so the property setters don't each re-resolve the path.
        /// </summary>
        bool suppressUpdateInternal;
        /// <summary>
        /// Result of the last CheckPropertyList; false until a source and path have been applied.
        /// </summary>
        bool validPath;

        public Binding() { }
        public Binding(object source, string path)
        {
            // Setters are muted while the values are assigned, then a single UpdatePropertyList
            // resolves the path with all of them in place.
            suppressUpdateInternal = true;
            this.Source = source;
            this.Path = path;
            suppressUpdateInternal = false;
            UpdatePropertyList();
        }

        public Binding(object source, string path, IValueConverter converter, object converterParameter)
        {
            // As above, one resolve happens only after all four values are set.
            suppressUpdateInternal = true;
            this.Source = source;
            this.Path = path;
            this.Converter = converter;
            this.ConverterParameter = converterParameter;
            suppressUpdateInternal = false;
            UpdatePropertyList();
        }

        /// <summary>
        /// Reads only the cache, so it does not re-read the source; an invalid path gives
        /// FallBackValue, otherwise the cached value is converted and null is replaced.
        /// </summary>
        public object GetValue()
        {
            if (validPath)
            {
                // The last cached entry is the resolved value; e.g. a cached null with no
                // converter returns TargetNullValue.
                object result = propertyValueList.LastOrDefault();
                object convertedResult = Converter != null ? Converter.Convert(result, ConverterParameter) : result;
                if (convertedResult == null)
                    convertedResult = TargetNullValue;
                return convertedResult;
            }

            return FallBackValue;
        }
        /// <summary>
        /// Writes through ConvertBack onto the object holding the last segment, then updates the
        /// cache; it raises no event itself, so listeners hear of the write only if that object
        /// raises PropertyChanged.
        /// </summary>
        public void SetValue(object value)
        {
            if (!validPath)
            {
                LogWarning("数据绑定更新数据源失败, 路径非法:" + Path);
                return;
            }

            object convertValue = Converter != null ? Converter.ConvertBack(value, ConverterParameter) : value;
            // A valid path leaves at least two cache entries, so this is the object owning the
            // last segment; Source is used only when a single entry exists.
            object sourceParent = propertyValueList.Count > 1 ? propertyValueList[propertyValueList.Count - 2] : Source;
            try
            {
                if (!PropertySupport.SetValueByName(sourceParent, propertyList.LastOrDefault() ?? "", convertValue))
                {
                    LogWarning("数据绑定更新数据源失败, 路径非法:" + Path);
                    return;
                }
                // The cache holds the converted-back value, which GetValue converts again on the
                // next read.
                propertyValueList[propertyValueList.Count - 1] = convertValue;
            }
            catch (Exception)
            {
                LogWarning("数据绑定更新数据源失败, 非法的值:" + Path);
            }
        }

        /// <summary>
        /// Subscribes to PropertyChanged on every cached object, but to CollectionChanged only on
        /// objects an indexer segment reads from; the -= before += keeps repeated calls from
        /// stacking handlers.
        /// </summary>
        private void AddValueChangedHander()
        {
            var INotifyPropertyChangedObjs = propertyValueList.Where(x => x != null && x is INotifyPropertyChanged);
            foreach (var obj in INotifyPropertyChangedObjs)
            {
                ((INotifyPropertyChanged)obj).PropertyChanged -= Binding_PropertyChanged;
                ((INotifyPropertyChanged)obj).PropertyChanged += Binding_PropertyChanged;
            }
            for (int i = 0; i < propertyList.Count; i++)
            {
                // propertyValueList[i] is the collection indexer i reads from; the count check
                // covers a chain that stopped early.
                if (propertyList[i].StartsWith("[") && propertyValueList.Count > i)
                {
                    var INotifyCollectionChangedObj = propertyValueList[i] as INotifyCollectionChanged;
                    if (INotifyCollectionChangedObj != null)
                    {
                        INotifyCollectionChangedObj.CollectionChanged -= Binding_CollectionChanged;
                        INotifyCollectionChangedObj.CollectionChanged += Binding_CollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes from all cached objects, including collections not reached through an
        /// indexer; it must run before the cache is cleared, since the cache is the only record of
        /// what was subscribed.
        /// </summary>
        private void ClearValueChangedHander()
        {
            var INotifyPropertyChangedObjs = propertyValueList.Where(x => x != null && x is INotifyPropertyChanged);
            foreach (var obj in INotifyPropertyChangedObjs)
            {
                ((INotifyPropertyChanged)obj).PropertyChanged -= Binding_PropertyChanged;
            }
            var INotifyCollectionChangedObjs = propertyValueList.Where(x => x != null && x is INotifyCollectionChanged);
            foreach (var obj in INotifyCollectionChangedObjs)
            {
                ((INotifyCollectionChanged)obj).CollectionChanged -= Binding_CollectionChanged;
            }
        }

        /// <summary>
        /// The old value is taken from the previous cache before CheckPropertyList rebuilds it, and
        /// handlers are attached even for an invalid path so that a change on the resolved prefix
        /// can later make it valid.
        /// </summary>
        void UpdatePropertyList()
        {
            if (suppressUpdateInternal)
                return;
            var oldValue = this.GetValue();
            validPath = CheckPropertyList();

            AddValueChangedHander();

            OnSourceValueChanged?.Invoke(this, new ValueChangedEventArgs(oldValue, this.GetValue()));
        }
        /// <summary>
        /// Rebuilds both lists from Source and Path and returns true only if every intermediate
        /// value was non-null and no lookup threw; a null final value still counts as valid.
        /// </summary>
        protected bool CheckPropertyList()
        {
            // clear
            ClearValueChangedHander();
            propertyValueList.Clear();
            propertyList.Clear();

            if (Source == null || string.IsNullOrEmpty(Path))
                return false;

            // parse
            var subPaths = Path?.Trim().Split('.');
            foreach (var subPath in subPaths)
            {
                // Splits a trailing indexer run from the name: "Grid[1][2]" gives name "Grid" and
                // "[1][2]", which the inner loop splits into "[1]" and "[2]"; a segment with no
                // trailing bracket is kept whole.
                var match = new Regex(@"^(.*?)(\[.+?\])$").Match(subPath);
                if (match.Success)
                {
                    var name = match.Groups[1].Value;
                    var arr = match.Groups[2].Value;
                    propertyList.Add(name);
                    foreach (Match m in Regex.Matches(arr, @"\[.+?\]"))
                    {
                        propertyList.Add(m.Groups[0].Value);
                    }
                }
                else
                {
                    propertyList.Add(subPath);
                }
            }

            if (propertyList.Count == 0)
                return false;

            object obj = Source;
            propertyValueList.Add(obj);
            try
            {
                for (int i = 0; i < propertyList.Count; i++)
                {
                    var propertyName = propertyList[i].Trim();
                    obj = PropertySupport.GetValueByName(obj, propertyName);
                    // A null mid-path stops the walk with only the prefix cached; only the last
                    // segment may be null.
                    if (obj == null && i < propertyList.Count - 1)
                        return false;
                    propertyValueList.Add(obj);
                }
            }
            catch (Exception e)
            {
                LogWarning($"解析路径{Path}出错:{e.Message}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the cached object that raised the event and checks that the changed name is the
        /// segment read from it; an empty name means all properties changed.
        /// </summary>
        void Binding_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 当前绑定到值的路径
            int currPathIndex = -1;
            for (int i = 0; i < propertyValueList.Count; i++)
            {
                if (propertyValueList[i] == sender)
                {
                    // 检查属性路径是否正确
                    if ((propertyList.Count > i && propertyList[i] == e.PropertyName) || string.IsNullOrEmpty(e.PropertyName))
                    {
                        currPathIndex = i;
                        break;
                    }
                }
            }

            if (currPathIndex == -1)
                return;


            // When the sender owns the last segment, only the final value is re-read by
            // reflection: for path A.B with B changing on A's value, the cache has 3 entries and
            // the sender sits at index 1, which is Count-2. Any other match re-resolves the chain,
            // since later segments may now point elsewhere.
            if (validPath && currPathIndex == propertyValueList.Count - 2 && !string.IsNullOrEmpty(e.PropertyName))
            {
                // 当前对绑定到值属性有影响, 只更新绑定到的值
                var pi = sender.GetType().GetProperty(e.PropertyName);
                var oldValue = propertyValueList.Last();
                propertyValueList[propertyValueList.Count - 1] = pi.GetValue(sender, null);
                OnSourceValueChanged?.Invoke(this, new ValueChangedEventArgs(oldValue, this.GetValue()));
            }
            else
            {
                // 重新检查属性
                UpdatePropertyList();
            }
        }

        /// <summary>
        /// Reacts only to a collection read by an indexer segment, and re-resolves only if the
        /// element at that index is no longer the cached reference, so changes elsewhere in the
        /// collection are ignored.
        /// </summary>
        void Binding_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int indexerIndex = -1;
            for (int i = 0; i < propertyList.Count; i++)
            {
                if (propertyValueList.Count < i + 1) break;
                if (propertyValueList[i] == sender && propertyList[i].StartsWith("["))
                {
                    indexerIndex = i;
                    break;
                }
            }
            if (indexerIndex == -1)
                return;
            // A missing next entry means the walk stopped at this indexer, so any change may make
            // the path resolvable.
            if (propertyValueList.Count < indexerIndex + 2 || propertyValueList[indexerIndex + 1] != PropertySupport.GetValueByName(sender, propertyList[indexerIndex]))
            {
                // 重新检查属性
                UpdatePropertyList();
            }
        }

        void LogWarning(string msg)
        {
        }

        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用


        /// <summary>
        /// Detaches from the cached chain and removes all OnSourceValueChanged subscribers;
        /// disposedValue makes later calls do nothing, and the cache and settings are left as they
        /// are.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    ClearValueChangedHander();
                    OnSourceValueChanged = null;
                }
                disposedValue = true;
            }
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion
    }
}
