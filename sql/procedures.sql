-- The stored procedures that CommonFunctions calls. Table and column names arrive as parameters
-- and are pasted into the statement between backquotes; values always go in as parameters.

DELIMITER //

CREATE PROCEDURE prcGetNewAutoGenCode(IN FieldName VARCHAR(50))
BEGIN
    START TRANSACTION;
    UPDATE AutoGenCode SET LastNo = LastNo + 1 WHERE AutoGenCode.FieldName = FieldName;
    SELECT CONCAT(Prefix, LastNo) AS NewCode FROM AutoGenCode WHERE AutoGenCode.FieldName = FieldName;
    COMMIT;
END //

CREATE PROCEDURE PrcFetchCategoryName()
    SELECT CategoryCode, CategoryName FROM Category
//

CREATE PROCEDURE PrcFetchSubCategoryName()
    SELECT SubCategoryCode, SubCategoryName FROM SubCategory
//

CREATE PROCEDURE PrcFetchSlabSubCategoryName()
    SELECT SlabSubCategoryCode, SlabSubCategoryName FROM SlabSubCategory
//

CREATE PROCEDURE PrcFetchUsersForAnEvent(IN DayProgRecID VARCHAR(10))
    SELECT Users.UserID, Users.UserName, Users.Email
    FROM Users JOIN EventUsers ON EventUsers.UserID = Users.UserID
    WHERE EventUsers.DayProgRecID = DayProgRecID
//

CREATE PROCEDURE PrcFetchTable(IN TableName VARCHAR(50))
    EXECUTE IMMEDIATE CONCAT('SELECT * FROM `', TableName, '`')
//

CREATE PROCEDURE PrcFetchTableWithCondition(IN TableName VARCHAR(50), IN FieldName VARCHAR(50), IN FieldValue VARCHAR(1000))
    EXECUTE IMMEDIATE CONCAT('SELECT * FROM `', TableName, '` WHERE `', FieldName, '` = ?')
        USING FieldValue
//

CREATE PROCEDURE PrcFetchTableWithDoubleCondition(IN TableName VARCHAR(50), IN FieldName1 VARCHAR(50), IN FieldValue1 VARCHAR(50),
    IN FieldName2 VARCHAR(50), IN FieldValue2 VARCHAR(50))
    EXECUTE IMMEDIATE CONCAT('SELECT * FROM `', TableName, '` WHERE `', FieldName1, '` = ? AND `', FieldName2, '` = ?')
        USING FieldValue1, FieldValue2
//

-- An "IN clause" is one comma-separated list of values, such as IN,US.
CREATE PROCEDURE PrcFetchDatasetWithINClause(IN TableName VARCHAR(50), IN ColName VARCHAR(50), IN InClause VARCHAR(200))
    CALL PrcFetchDatasetWithINClause2(TableName, ColName, InClause)
//

CREATE PROCEDURE PrcFetchDatasetWithINClause2(IN TableName VARCHAR(50), IN ColName VARCHAR(50), IN InClause VARCHAR(1000))
    EXECUTE IMMEDIATE CONCAT('SELECT * FROM `', TableName, '` WHERE FIND_IN_SET(`', ColName, '`, ?)')
        USING InClause
//

CREATE PROCEDURE PrcFetchDatasetWithINClauseDoubleCond(IN TableName VARCHAR(50), IN ColName1 VARCHAR(50), IN ColVal1 VARCHAR(200),
    IN InColName VARCHAR(50), IN InClause VARCHAR(200))
    EXECUTE IMMEDIATE CONCAT('SELECT * FROM `', TableName, '` WHERE `', ColName1, '` = ? AND FIND_IN_SET(`', InColName, '`, ?)')
        USING ColVal1, InClause
//

CREATE PROCEDURE PrcPopulateCheckBoxListWithINClause(IN SelectColName VARCHAR(50), IN TableName VARCHAR(50), IN ColName VARCHAR(50), IN InClause VARCHAR(200))
    EXECUTE IMMEDIATE CONCAT('SELECT `', SelectColName, '` FROM `', TableName, '` WHERE FIND_IN_SET(`', ColName, '`, ?)')
        USING InClause
//

CREATE PROCEDURE PrcPopulateDatasetWithINClause(IN TextFieldName VARCHAR(50), IN ValueFieldName VARCHAR(50), IN TableName VARCHAR(50),
    IN ColName VARCHAR(50), IN InClause VARCHAR(500))
    EXECUTE IMMEDIATE CONCAT('SELECT `', TextFieldName, '`, `', ValueFieldName, '` FROM `', TableName, '` WHERE FIND_IN_SET(`', ColName, '`, ?)')
        USING InClause
//

CREATE PROCEDURE PrcFillCheckBoxListWithINClause(IN DataColName VARCHAR(50), IN ValueColName VARCHAR(50), IN TableName VARCHAR(50),
    IN ColName VARCHAR(50), IN InClause VARCHAR(200))
    CALL PrcPopulateDatasetWithINClause(DataColName, ValueColName, TableName, ColName, InClause)
//

-- Rows whose field contains Criteria; only those of CountryCode when one is given.
CREATE PROCEDURE PrcSearchAdministration(IN TableName VARCHAR(50), IN FieldName VARCHAR(50), IN Criteria VARCHAR(50), IN CountryCode VARCHAR(20))
BEGIN
    IF CountryCode IS NULL THEN
        EXECUTE IMMEDIATE CONCAT('SELECT * FROM `', TableName, '` WHERE INSTR(`', FieldName, '`, ?) > 0')
            USING Criteria;
    ELSE
        EXECUTE IMMEDIATE CONCAT('SELECT * FROM `', TableName, '` WHERE INSTR(`', FieldName, '`, ?) > 0 AND CountryCode = ?')
            USING Criteria, CountryCode;
    END IF;
END //

-- A row that others still refer to raises the foreign key's error to the caller.
CREATE PROCEDURE PrcDeleteAdministration(IN TableName VARCHAR(50), IN FieldName1 VARCHAR(50), IN CodeValue1 VARCHAR(50),
    IN FieldName2 VARCHAR(50), IN CodeValue2 VARCHAR(50))
BEGIN
    IF FieldName2 IS NULL THEN
        EXECUTE IMMEDIATE CONCAT('DELETE FROM `', TableName, '` WHERE `', FieldName1, '` = ?')
            USING CodeValue1;
    ELSE
        EXECUTE IMMEDIATE CONCAT('DELETE FROM `', TableName, '` WHERE `', FieldName1, '` = ? AND `', FieldName2, '` = ?')
            USING CodeValue1, CodeValue2;
    END IF;
END //

-- Message tells whether the rows were deleted; 1451 is the error of a row that others refer to.
-- Any other error is raised to the caller.
CREATE PROCEDURE prcDelete(IN ColName VARCHAR(50), IN ColValue VARCHAR(50), IN tableName VARCHAR(50), OUT Message VARCHAR(200))
BEGIN
    DECLARE EXIT HANDLER FOR 1451 SET Message = 'Record is in use by other records and cannot be deleted.';
    EXECUTE IMMEDIATE CONCAT('DELETE FROM `', tableName, '` WHERE `', ColName, '` = ?')
        USING ColValue;
    SET Message = 'Record deleted successfully.';
END //

-- The drop-down fillers: the text column first and the value column second.
CREATE PROCEDURE PrcPopulateRecords(IN TableName VARCHAR(50), IN DataTextField VARCHAR(50), IN DataValueField VARCHAR(50), IN CountryCode VARCHAR(20))
    EXECUTE IMMEDIATE CONCAT('SELECT `', DataTextField, '`, `', DataValueField, '` FROM `', TableName, '` WHERE CountryCode = ?')
        USING CountryCode
//

CREATE PROCEDURE PrcPopulateAllRecords(IN TableName VARCHAR(50), IN DataTextField VARCHAR(50), IN DataValueField VARCHAR(50))
    CALL PrcPopulateCheckBoxList(TableName, DataTextField, DataValueField)
//

CREATE PROCEDURE PrcPopulateRecordsWithCondition(IN TableName VARCHAR(50), IN DataTextField VARCHAR(50), IN DataValueField VARCHAR(50),
    IN FieldName VARCHAR(50), IN FieldValue VARCHAR(50))
    EXECUTE IMMEDIATE CONCAT('SELECT `', DataTextField, '`, `', DataValueField, '` FROM `', TableName, '` WHERE `', FieldName, '` = ?')
        USING FieldValue
//

CREATE PROCEDURE prcPopulateRecordsWithDoubleCondition(IN TableName VARCHAR(50), IN DataTextField VARCHAR(50), IN DataValueField VARCHAR(50),
    IN FieldName VARCHAR(50), IN FieldValue VARCHAR(50), IN FieldName2 VARCHAR(50), IN FieldValue2 VARCHAR(50))
    EXECUTE IMMEDIATE CONCAT('SELECT `', DataTextField, '`, `', DataValueField, '` FROM `', TableName, '` WHERE `', FieldName, '` = ? AND `', FieldName2, '` = ?')
        USING FieldValue, FieldValue2
//

-- The list fillers: the text and value columns under their own names.
CREATE PROCEDURE PrcPopulateCheckBoxList(IN TableName VARCHAR(50), IN DataTextField VARCHAR(50), IN DataValueField VARCHAR(50))
    EXECUTE IMMEDIATE CONCAT('SELECT `', DataTextField, '`, `', DataValueField, '` FROM `', TableName, '`')
//

CREATE PROCEDURE PrcPopulateRadioButtonListExceptAdmin(IN TableName VARCHAR(50), IN DataTextField VARCHAR(50), IN DataValueField VARCHAR(50))
    EXECUTE IMMEDIATE CONCAT('SELECT `', DataTextField, '`, `', DataValueField, '` FROM `', TableName, '` WHERE `', DataTextField, '` <> ?')
        USING 'Admin'
//

CREATE PROCEDURE PrcPopulateCheckBoxListWithCondition(IN TableName VARCHAR(50), IN DataTextField VARCHAR(50), IN DataValueField VARCHAR(50),
    IN ColName VARCHAR(50), IN ColValue VARCHAR(50))
    CALL PrcPopulateRecordsWithCondition(TableName, DataTextField, DataValueField, ColName, ColValue)
//

-- The ToolTip column comes back as ZoneText, the name the methods read each item's Title from.
CREATE PROCEDURE PrcPopulateCheckBoxListWithZoneText(IN TableName VARCHAR(50), IN DataTextField VARCHAR(50), IN DataValueField VARCHAR(50),
    IN ToolTip VARCHAR(50))
    EXECUTE IMMEDIATE CONCAT('SELECT `', DataTextField, '`, `', DataValueField, '`, `', ToolTip, '` AS ZoneText FROM `', TableName, '`')
//

CREATE PROCEDURE PrcPopulateCheckBoxListZonesWithCondition(IN TableName VARCHAR(50), IN DataTextField VARCHAR(50), IN DataValueField VARCHAR(50),
    IN ToolTip VARCHAR(50), IN ColName VARCHAR(50), IN ColValue VARCHAR(50))
    EXECUTE IMMEDIATE CONCAT('SELECT `', DataTextField, '`, `', DataValueField, '`, `', ToolTip, '` AS ZoneText FROM `', TableName, '` WHERE `', ColName, '` = ?')
        USING ColValue
//

DELIMITER ;
