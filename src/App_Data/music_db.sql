-- Lược đồ của MusicCloud: các bảng ADO.NET của HomeController/AdminController và các bảng của Database1Entities1.
CREATE DATABASE IF NOT EXISTS music_db CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
USE music_db;

CREATE TABLE singer (idCasi INT AUTO_INCREMENT PRIMARY KEY, tenCasi VARCHAR(100), ngheDanh VARCHAR(100), imgCasi VARCHAR(255),
  tieuSu TEXT, birthday VARCHAR(50), gioiTinh VARCHAR(20), quocGia VARCHAR(50));
CREATE TABLE baihat (idSong INT AUTO_INCREMENT PRIMARY KEY, tenSong VARCHAR(100), idCasi INT, link VARCHAR(255), imgSong VARCHAR(255),
  countLike INT NOT NULL DEFAULT 0);
CREATE TABLE album (idAlbum INT AUTO_INCREMENT PRIMARY KEY, tenAlbum VARCHAR(100), idCasi INT, imgAlbum VARCHAR(255));
CREATE TABLE chude (idChude INT AUTO_INCREMENT PRIMARY KEY, tenChude VARCHAR(100), imgChude VARCHAR(255));
CREATE TABLE theloai (idTheloai INT AUTO_INCREMENT PRIMARY KEY, tenLoai VARCHAR(100), imgLoai VARCHAR(255));
CREATE TABLE thuocchude (idChude INT, idSong INT);
CREATE TABLE thuoctheloai (idLoai INT, idSong INT);
CREATE TABLE thuocalbum (idAlbum INT, idSong INT);
CREATE TABLE user (idUser INT AUTO_INCREMENT PRIMARY KEY, email VARCHAR(100), name VARCHAR(100), acc VARCHAR(100), pass VARCHAR(32),
  avatar VARCHAR(255));
CREATE TABLE admin (user VARCHAR(100) PRIMARY KEY, pass VARCHAR(32));
CREATE TABLE myplaylist (idPlaylist INT AUTO_INCREMENT PRIMARY KEY, idUser INT, tenPlaylist VARCHAR(100), img VARCHAR(255));
CREATE TABLE playlist (idPlaylist INT, idSong INT, PRIMARY KEY (idPlaylist, idSong));
CREATE TABLE quantam (idUser INT, idCasi INT, PRIMARY KEY (idUser, idCasi));

CREATE TABLE Users (Id INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(50), Password VARCHAR(50), Email VARCHAR(50), FavSongs VARCHAR(4000));
CREATE TABLE Admins (Id INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(50), Password VARCHAR(50));
CREATE TABLE Songs (Id INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(50), SingerName VARCHAR(50), SongFileName VARCHAR(50));

-- Quản trị viên: admin / admin123 (mật khẩu lưu dạng MD5 như AdminController kiểm tra)
INSERT INTO admin (user, pass) VALUES ('admin', MD5('admin123'));
