/*
 * Keeps one lazily created Registration holding a secure, PlayerPrefs-backed flag per purchasable
 * package, each under its own key and false by default; GetValue maps a PackageNames value to its
 * flag.
 */
using UnityEngine;

public class Registration  {
    static Registration GlobalInstance;
    public SecureBoolPrefBackedVar HasMainPackageVar = new SecureBoolPrefBackedVar("Registration.HasMainPackage",false);
    public SecureBoolPrefBackedVar HasGabmbitsExpansion = new SecureBoolPrefBackedVar("Registration.HasGambits",false);
    public SecureBoolPrefBackedVar HasCrisisBasesAndShips = new SecureBoolPrefBackedVar("Registration.HasCrisisB&B",false);
    public SecureBoolPrefBackedVar GetValue(PackageNames package) {
        switch (package) {
            case PackageNames.MainPackage:
                    return HasMainPackageVar;
            case PackageNames.GambitsExpansion:
                return HasGabmbitsExpansion;
            case PackageNames.CrisisBasesAndShips:
                return HasCrisisBasesAndShips;
            // Any other package gets a new variable on the main package key rather than one of the
            // shared fields.
            default:
                return new SecureBoolPrefBackedVar("Registration.HasMainPackage", false);
        }
    }
        public static Registration Instance {
            get {
                if (GlobalInstance == null) {
                    GlobalInstance = new Registration();
                }
                return GlobalInstance;
            }
        }
    }
