-- GetDBId database: the stored cabinet credentials and the last cabinet session id (MariaDB).
CREATE TABLE IF NOT EXISTS Rest_userCredential (
    CabinateName VARCHAR(255) NOT NULL,
    UserName VARCHAR(255) NOT NULL,
    Password VARCHAR(255) NOT NULL,
    userDBId VARCHAR(255)
);

DROP PROCEDURE IF EXISTS REST_GetCabinetConData;
DELIMITER //
-- With the parameters NULL it returns the stored row; with them set it stores the new userDBId in the row of that user.
CREATE PROCEDURE REST_GetCabinetConData(IN userDBId VARCHAR(255), IN UserName VARCHAR(255), IN Password VARCHAR(255))
BEGIN
    IF userDBId IS NULL THEN
        SELECT Rest_userCredential.CabinateName, Rest_userCredential.UserName, Rest_userCredential.Password, Rest_userCredential.userDBId
        FROM Rest_userCredential;
    ELSE
        UPDATE Rest_userCredential SET Rest_userCredential.userDBId = userDBId
        WHERE Rest_userCredential.UserName = UserName AND Rest_userCredential.Password = Password;
    END IF;
END //
DELIMITER ;
