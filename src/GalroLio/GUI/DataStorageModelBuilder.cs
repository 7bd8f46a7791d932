/*
 * Turns a sampling data storage flatbuffer into a DataStorageModel holding one SamplingDataAmount
 * per stored entry, with each type resolved through the game database. The model compares by ID
 * and offers a lookup of the stored amount for a given data type.
 */
using FlatBuffers;
using System;
using UnityEngine;
using GalroLio.Assets;


namespace GalroLio.GUI
{
    [Serializable]
    public class DataStorageModel : IEquatable<DataStorageModel>, IIDOwner
    {
        public readonly uint ID;
        public readonly SamplingDataAmount[] DataAmounts;

        public DataStorageModel(uint id, SamplingDataAmount[] dataAmounts)
        {
            ID = id;
            DataAmounts = dataAmounts;
        }

        public bool Equals(DataStorageModel other)
        {
            return ID == other.ID;
        }

        public uint GetID()
        {
            return ID;
        }

        /// <summary>
        /// Linear scan returning the first entry whose type ID matches. On a miss it returns false
        /// with a default SamplingDataAmount, so callers must check the result before using
        /// foundData.
        /// </summary>
        public bool FindData(SamplingDataType dataType, out SamplingDataAmount foundData)
        {
            foreach(var data in DataAmounts)
            {
                if (data.Type.ID == dataType.ID)
                {
                    foundData = data;
                    return true;
                }
            }
            foundData = new SamplingDataAmount();
            return false;
        }
    }

    public class DataStorageModelBuilder
    {
        public DataStorageModelBuilder()
        {

        }

        public static DataStorageModel CreateDataStoragetModel(uint id, ByteBuffer stateBuffer, StateSynchronizer stateSync, GameDB gameDB)
        {

            var dataStorageState = engineflats.SamplingDataStorageState.GetRootAsSamplingDataStorageState(stateBuffer);
            // The array keeps the flatbuffer's order and length; types are resolved by ID with
            // SamplingDataTypes.Find.
            SamplingDataAmount[] dataAmounts = new SamplingDataAmount[dataStorageState.StoredDataLength];

            for(int i = 0; i < dataStorageState.StoredDataLength; i++)
            {
                var data = dataStorageState.StoredData(i);
                var dataType = gameDB.SamplingDataTypes.Find(data.Value.DataTypeID);
                dataAmounts[i] = new SamplingDataAmount
                {
                    Type = dataType,
                    Amount = data.Value.Amount
                };
            }

            return new DataStorageModel(
                id,
                dataAmounts
            );
        }
    }
}
