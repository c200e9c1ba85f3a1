using System;

namespace FullSerializer
{
    /// <summary>
    /// An interface that can be added to your classes to provide custom callback functions before
    /// and after serialization.
    /// </summary>
    public interface fsISerializationCallbacks
    {
        /// <summary>
        /// This function is invoked before serialization with the exact type of class that this function
        /// is part of.
        /// </summary>
        /// <param name="storageType">The exact type of the object that the inherited
        /// class is part of.</param>
        void OnBeforeSerialize(Type storageType);

        /// <summary>
        /// This function is invoked after serialization with the same arguments as were provided
        /// during <see cref="OnBeforeSerialize"/>. "storageType" is not guaranteed to be type(this) --
        /// it might be type(this.base) or derived.
        /// </summary>
        /// <param name="storageType">The exact type that was serialized with. This is not
        /// guaranteed to be type(this) -- it might be type(this.base).</param>
        /// <param name="data">The serialized representation that was created. You are able to directly
        /// modify and change this -- it has no checks.</param>
        void OnAfterSerialize(Type storageType, ref fsData data);

        /// <summary>
        /// This function is invoked before deserialization with the same arguments as were provided
        /// during <see cref="OnAfterSerialize"/>. "storageType" is not guaranteed to be type(this) --
        /// it might be type(this.base) or derived.
        /// </summary>
        /// <param name="storageType">The exact type that is going to be deserialized. This is not
        /// guaranteed to be type(this) -- it might be type(this.base).</param>
        /// <param name="data">The serialized representation that will be deserialized from.
        /// You are able to directly modify and change this -- it has no checks. Keep in mind that
        /// the changes to `data` will persist, so you need to take care to ensure that any changes
        /// made don't cause issues during the next serialization pass.</param>
        void OnBeforeDeserialize(Type storageType, ref fsData data);

        /// <summary>
        /// This function is invoked after deserialization with the same arguments as were provided
        /// during <see cref="OnBeforeDeserialize"/>. "storageType" is not guaranteed to be type(this) --
        /// it might be type(this.base) or derived.
        /// </summary>
        /// <param name="storageType">The exact type that was deserialized. This is not
        /// guaranteed to be type(this) -- it might be type(this.base)</param>
        void OnAfterDeserialize(Type storageType);
    }
}
