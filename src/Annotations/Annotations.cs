/*
 * Defines enums for assertion conditions, collection access and implicit use; the three [Flags]
 * enums build their composite members by OR-ing single bits.
 */
using System;

// ReSharper disable once CheckNamespace
namespace MobileScan.Annotations
{
  public enum AssertionConditionType
  {
    IS_TRUE = 0,
    IS_FALSE = 1,
    IS_NULL = 2,
    IS_NOT_NULL = 3,
  }

  [Flags]
  public enum CollectionAccessType
  {
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    /// <summary>
    /// Equals 6, so it also tests true for ModifyExistingContent.
    /// </summary>
    UpdatedContent = ModifyExistingContent | 4
  }

  [Flags]
  public enum ImplicitUseKindFlags
  {
    /// <summary>
    /// Equals 7: Access, Assign and fixed-signature instantiation.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
  }

  [Flags]
  public enum ImplicitUseTargetFlags
  {
    Default = Itself,
    Itself = 1,
    Members = 2,
    WithMembers = Itself | Members
  }
}
