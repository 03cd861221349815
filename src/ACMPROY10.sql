-- Dates are stored as 'yyyy-MM-dd HH:mm:ss'.
CREATE TABLE ACMPROY10 (
   ProyFchSol TEXT,
   ProyTipoAreaGraf TEXT,
   ProyEstado TEXT,
   ProyEstReg TEXT
);
