/*
 * Two graph nodes that each read one element from a collection input. One indexes an ArrayList by
 * position and the other looks up a HashList by key. Both recompute on every read of Data. When
 * the input is not exactly the expected type or is empty, they keep the output they held before. A
 * subclass fails the GetType comparison.
 */
using System;
using UnityEngine;
using System.Collections;

namespace BluePrint
{
    public class ArrayListValueGainer : CBaseBluePrintNode, IBluePrintData
    {
        public CInputProperty InputData;
        public CInputProperty InputIndex;

        private COutputProperty data;
        /// <summary>
        /// Reading Data runs Process first, so a downstream node gets an element picked from the
        /// current inputs.
        /// </summary>
        public COutputProperty Data { get { Process(); return data; } set { data = value; } }

        public ArrayListValueGainer(string nodeID) : base(nodeID)
        {
            this.type = BluePrintType.Util_ArrayListGainer;
            InputData = new CInputProperty();
            InputIndex = new CInputProperty() { ObjectProperty = 0 };
            data = new COutputProperty();
        }

        public override void Process()
        {
            base.Process();
            if (InputData.ObjectProperty.GetType()!= typeof(System.Collections.ArrayList))
            {
                return;
            }
            var ArrayListInput = InputData.ObjectProperty as System.Collections.ArrayList;
            if(ArrayListInput.Count < 1)
            {
                return;
            }
            // Convert.ToInt32 accepts strings and floating values, e.g. "2" gives 2 and 2.5 rounds
            // to the even 2.
            var index = Convert.ToInt32(InputIndex.ObjectProperty);
            data = new COutputProperty() { ObjectProperty = ArrayListInput[index] };
        }
    }

      public class HashTableValueGainer : CBaseBluePrintNode, IBluePrintData
    {
        public CInputProperty InputData;
        public CInputProperty InputKey;
        private COutputProperty data;
        /// <summary>
        /// Same pull-on-read pattern as the ArrayList node: every read of Data recomputes the
        /// lookup.
        /// </summary>
        public COutputProperty Data { get { Process(); return data; } set { data = value; } }

        public HashTableValueGainer(string nodeID) : base(nodeID)
        {
            this.type = BluePrintType.Util_HashTableGainer;
            InputData = new CInputProperty();
            InputKey = new CInputProperty();
            data = new COutputProperty();
        }

        public override void Process()
        {
            base.Process();
            if (InputData.ObjectProperty.GetType() != typeof(HashList))
            {
                return;
            }
            var HashTableInput = InputData.ObjectProperty as HashList;
            if (HashTableInput.Count < 1)
            {
                return;
            }
            // The key object goes to the HashList indexer as it is, with no conversion like the
            // one the ArrayList index gets.
            var key = InputKey.ObjectProperty;
            data = new COutputProperty() { ObjectProperty = HashTableInput[key] };
        }
    }

    
}
