/*
 * Keeps a local Realm database on the device as a cache of warehouse data: item serials, SKU
 * barcodes, transfer types, adjustment types and item masters. Each kind of record has three
 * operations. A Write method turns incoming JSON models into Realm objects and upserts them inside
 * one write transaction. A Delete method clears the whole table. Read methods look records up by
 * EPC, serial, barcode, id or code. Every operation goes through the one static Realm instance
 * opened by the constructor, so a RealmHelper must be constructed before any method runs. Failures
 * are caught, and the methods report them as false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using JsonDataClass;
using Realms;
using RenlaLor.RealmModels;

namespace RenlaLor.Helpers
{
    public class RealmHelper
    {
        /// <summary>
        /// Shared by all instances, and each new RealmHelper replaces it, so every method uses
        /// whichever instance was opened last.
        /// </summary>
        public static Realm realm;
        /// <summary>
        /// Stored schema version handed to Realm when the database is opened; it has to match the
        /// model classes' schema for the open to succeed.
        /// </summary>
        ulong SchemaVersion = 6;
        /// <summary>
        /// Opens the default Realm configuration at schema version 6 and stores the instance in the
        /// static field used by every other method.
        /// </summary>
        public RealmHelper()
        {
            var configuration = RealmConfiguration.DefaultConfiguration;
            configuration.SchemaVersion = SchemaVersion;
            realm = Realm.GetInstance(configuration);
        }

        /// <summary>
        /// Upserts every JSON serial as a RealmItemSerial inside a single transaction, copying all
        /// fields one to one. Returns true when the whole batch commits. Returns false if anything
        /// throws, and then nothing from the batch is kept. An empty list commits an empty
        /// transaction and returns true.
        /// </summary>
        public bool WriteSerials(List<JsonItemSerialModel> serials)
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                foreach (var item in serials)
                {
                    var newItem = new RealmItemSerial
                    {
                        ItemSerialId = item.ItemSerialId,
                        ItemMasterId = item.ItemMasterId,
                        ItemMasterCode = item.ItemMasterCode,
                        BinId = item.BinId,
                        BinCode = item.BinCode,
                        WarehouseCode = item.WarehouseCode,
                        WarehouseId = item.WarehouseId,
                        Batch = item.Batch,
                        Serial = item.Serial,
                        EncodedEpc = item.EncodedEpc,
                        RegradedSerial = item.RegradedSerial,
                        RegradedItemMasterId = item.RegradedItemMasterId,
                        ItemUomId = item.ItemUomId,
                        Packages = item.Packages,
                        Qty = item.Qty,
                        Weight = item.Weight,
                        Remark = item.Remark,
                        IsPallet = item.IsPallet,
                        HasChild = item.HasChild,
                        OriginalSerialId = item.OriginalSerialId,
                        ParentSerialId = item.ParentSerialId,
                        PrintedCount = item.PrintedCount,
                        SplitCount = item.SplitCount,
                        IsActive = item.IsActive,
                        CreatedBy = item.CreatedBy,
                        CreatedDate = item.CreatedDate,
                        ReceivedBy = item.ReceivedBy,
                        ReceivedDate = item.ReceivedDate,
                        RegradedDate = item.RegradedDate,
                        RegradedBy = item.RegradedBy,
                        IsReceived = item.IsReceived,
                        IsQC = item.IsQC,
                        IsReserved = item.IsReserved,
                        IsPicked = item.IsPicked,
                        IsIssued = item.IsIssued,
                        IsTransferTransit = item.IsTransferTransit,
                        IsMissing = item.IsMissing,
                        IsDisposalTransit = item.IsDisposalTransit,
                        IsDisposed = item.IsDisposed,
                        IsWriteOff = item.IsWriteOff,
                        IsWriteOffTransit = item.IsWriteOffTransit,
                        IsLoanTransit = item.IsLoanTransit,
                    };
                    // The second argument is Realm's update flag: a serial whose primary key is
                    // already stored overwrites the stored copy instead of failing as a duplicate.
                    realm.Add(newItem,true);
                }
                transaction.Commit();
                transaction.Dispose();
                // Clearing the reference marks the transaction as finished, so the finally block
                // below leaves it alone.
                transaction = null;
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // Reached only when an exception came after BeginWrite. In that case whatever was
                // added before the exception is rolled back, and the method returns false.
                if (transaction != null)
                {
                    transaction.Rollback();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Removes every stored RealmItemSerial in one transaction and returns true when the
        /// removal commits.
        /// </summary>
        public bool DeleteSerials()
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                realm.RemoveAll<RealmItemSerial>();
                transaction.Commit();
                transaction.Dispose();
                // After a successful commit, the null reference keeps the finally block from
                // touching the transaction again.
                transaction = null;
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // The transaction is still set here only if RemoveAll or Commit threw.
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Looks up each EPC in order and returns one summary (serial, item code, qty) per active
        /// stored serial whose EncodedEpc matches. EPCs with no active match are skipped, so the
        /// result can be shorter than the input. Null is returned only if something throws, for
        /// example when epcList is null.
        /// </summary>
        public List<JsonItemSerial> ReadSerials(List<string> epcList)
        {
            var result = new List<JsonItemSerial>();
            try
            {
                foreach(var epc in epcList)
                {
                    // ToList loads the whole serial table into memory on every loop pass, and the
                    // filter then runs as LINQ to Objects. When two active rows share an EPC, the
                    // first one in stored order is used.
                    var obj = realm.All<RealmItemSerial>().ToList().Where(x => x.EncodedEpc == epc && x.IsActive).FirstOrDefault();
                    if(obj!=null)
                    {
                        var temp = new JsonItemSerial
                        {
                            SerialNo = obj.Serial,
                            ItemMasterCode = obj.ItemMasterCode,
                            Qty = obj.Qty,
                        };
                        result.Add(temp);
                    }

                }
                return result;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Finds one active serial in the given warehouse whose EncodedEpc or plain serial number
        /// equals the input, so either a scanned EPC or a typed serial will work. Returns null when
        /// there is no match or the lookup throws.
        /// </summary>
        public JsonItemSerial ReadSerial(string serialNo, int warehouseId)
        {
            try
            {
                var obj = realm.All<RealmItemSerial>().ToList().Where(x => (x.EncodedEpc == serialNo || x.Serial == serialNo) && x.IsActive && x.WarehouseId == warehouseId).FirstOrDefault();
                if (obj != null)
                {
                    var serial = new JsonItemSerial()
                    {
                        ItemSerialId = obj.ItemSerialId,
                        SerialNo = obj.Serial,
                        ItemMasterCode = obj.ItemMasterCode,
                        Qty = obj.Qty
                    };
                    return serial;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Overwrites every status flag on each matching active serial with the given arguments,
        /// all in one transaction. Every flag defaults to false, so a caller that passes only
        /// isPicked: true also sets IsActive, IsReceived and the other flags to false. A serial
        /// left inactive is not found by later calls. Serials with no active match are skipped
        /// silently, and the method still returns true.
        /// </summary>
        public bool UpdateSerialStatus(List<JsonItemSerial> serials,int binId=0,bool isActive=false, bool isReceived = false, bool isDisposalTransit = false, bool isPicked = false, bool isIssued = false, bool isTransferTransit = false, bool isReserved = false, bool isLoanTransit = false)
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                foreach (var serial in serials)
                {
                    // Matching is by ItemSerialId and only among active rows; the table is loaded
                    // into memory once per input serial.
                    var objEPC = realm.All<RealmItemSerial>().ToList().Where(x => x.ItemSerialId== serial.ItemSerialId && x.IsActive).FirstOrDefault();
                    if (objEPC != null)
                    {
                        objEPC.IsActive = isActive;
                        objEPC.IsReceived = isReceived;
                        objEPC.IsDisposalTransit = isDisposalTransit;
                        objEPC.IsPicked = isPicked;
                        objEPC.IsIssued = isIssued;
                        objEPC.IsTransferTransit = isTransferTransit;
                        objEPC.IsLoanTransit = isLoanTransit;
                        objEPC.IsReserved = isReserved;
                        // Zero means keep the current bin. For example, with binId 0 a serial in
                        // bin 12 stays in 12, while binId 7 moves it to 7.
                        objEPC.BinId = binId != 0 ? binId : objEPC.BinId;
                    }
                }
                // After a successful commit, clearing the reference keeps the finally block from
                // handling this transaction again.
                transaction.Commit();
                transaction.Dispose();
                transaction = null;
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                // Reached only if something threw after BeginWrite.
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Converts each synced item row into a RealmSkuBarcode marked active and upserts the list
        /// by primary key. The transaction is committed in the finally block, which runs whenever
        /// BeginWrite succeeded. The method returns false only when something throws.
        /// </summary>
        public bool WriteSkuBarcode(List<JsonSyncItemMaster> barcodes)
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                var skuBarcodes = barcodes.Select(x => new RealmSkuBarcode
                {
                    SkuBarcodeMapId = x.SkuBarocdeMapId,
                    ItemMasterCode = x.ItemMasterCode,
                    ItemMasterId = x.ItemMasterId,
                    Barcode = x.Barcode,
                    IsRfid = x.IsRfid == null ? false : x.IsRfid,
                    IsActive = true
                }).ToList();
                realm.Add(skuBarcodes, true);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Clears the whole SKU barcode table. The removal is committed in the finally block once a
        /// transaction exists.
        /// </summary>
        public bool DeleteSkuBarcode()
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                realm.RemoveAll<RealmSkuBarcode>();
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the first active barcode row whose Barcode equals the argument, or null. The
        /// filter runs as a Realm query without loading the table into memory. The object returned
        /// is the live managed Realm object, not a copy, so it is tied to the static Realm
        /// instance.
        /// </summary>
        public RealmSkuBarcode ReadSkuBarcode(string epc)
        {
            try
            {
                var obj = realm.All<RealmSkuBarcode>().Where(x => x.Barcode == epc && x.IsActive).FirstOrDefault();
                if (obj != null)
                {
                    return obj;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }


        /// <summary>
        /// Upserts transfer types by primary key and forces each one active. Description is stored
        /// as given, and the commit happens in the finally block.
        /// </summary>
        public bool WriteTransferTypes(List<JsonType> transferTypes)
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                var types = transferTypes.Select(x => new RealmTransferType
                {
                    TransferTypeId = x.TypeId,
                    Code = x.Code,
                    Description = x.Description,
                    IsActive = true
                }).ToList();
                realm.Add(types, true);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Clears the transfer type table, committing in the finally block once a transaction
        /// exists.
        /// </summary>
        public bool DeleteTransferTypes()
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                realm.RemoveAll<RealmTransferType>();
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the active transfer types as JsonType with only Code and TypeId filled;
        /// Description is not copied back.
        /// </summary>
        public List<JsonType> ReadTransferTypes()
        {
            try
            {
                var types = realm.All<RealmTransferType>().ToList().Where(d => d.IsActive).Select(x => new JsonType
                {
                    Code = x.Code,
                    TypeId = x.TransferTypeId,
                }).ToList();
                // ToList never returns null, so an empty table gives an empty list. Null comes
                // back only when the query throws.
                if (types != null)
                {
                    return types;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }


        /// <summary>
        /// Upserts adjustment types, forcing each one active and keeping IsAdjustIn. The parameter
        /// is a list of adjustment types despite its name.
        /// </summary>
        public bool WriteAdjustmentTypes(List<JsonType> transferTypes)
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                var types = transferTypes.Select(x => new RealmAdjustmentType
                {
                    AdjustmentTypeId = x.TypeId,
                    Code = x.Code,
                    Description = x.Code+"-"+x.Description,
                    IsActive = true,
                    IsAdjustIn=x.IsAdjustIn
                }).ToList();
                realm.Add(types, true);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Clears the adjustment type table, committing in the finally block once a transaction
        /// exists.
        /// </summary>
        public bool DeleteAdjustmentTypes()
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                realm.RemoveAll<RealmAdjustmentType>();
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns all active adjustment types, including IsAdjustIn and the code-prefixed
        /// description. The result is an empty list when none are stored, and null only if the
        /// query throws.
        /// </summary>
        public List<JsonType> ReadAdjustmentTypes()
        {
            try
            {
                var types = realm.All<RealmAdjustmentType>().ToList().Where(d => d.IsActive).Select(x => new JsonType
                {
                    Code = x.Code,
                    TypeId = x.AdjustmentTypeId,
                    Description=x.Description,
                    IsAdjustIn=x.IsAdjustIn,
                }).ToList();
                if (types != null)
                {
                    return types;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Upserts item masters built from the synced rows and forces each one active. The commit
        /// happens in the finally block whenever BeginWrite succeeded.
        /// </summary>
        public bool WriteItemMaster(List<JsonSyncItemMaster> barcodes)
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                var itemMasters = barcodes.Select(x => new RealmItemMaster
                {
                    ItemMasterCode = x.ItemMasterCode,
                    ItemMasterId = x.ItemMasterId,
                    IsRfid = Convert.ToBoolean(x.IsRfid),
                    IsActive = true,
                    Description=x.Description,
                    IsFA = x.IsFA ?? false
                }).ToList();
                realm.Add(itemMasters, true);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Clears the item master table, committing in the finally block once a transaction exists.
        /// </summary>
        public bool DeleteItemMaster()
        {
            var bRet = true;
            Transaction transaction = null;
            try
            {
                transaction = realm.BeginWrite();
                realm.RemoveAll<RealmItemMaster>();
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the live active item master with the given id, or null when there is none or the
        /// query throws.
        /// </summary>
        public RealmItemMaster ReadItemMasterById(int id)
        {
            try
            {
                var obj = realm.All<RealmItemMaster>().Where(x => x.ItemMasterId == id && x.IsActive).FirstOrDefault();
                if (obj != null)
                {
                    return obj;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the live active item master whose code exactly matches, case included, or null
        /// when there is none or the query throws.
        /// </summary>
        public RealmItemMaster ReadItemMasterByCode(string code)
        {
            try
            {
                var obj = realm.All<RealmItemMaster>().Where(x => x.ItemMasterCode.Equals(code) && x.IsActive).FirstOrDefault();
                if (obj != null)
                {
                    return obj;
                }
                return null;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
